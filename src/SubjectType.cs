/*
 * Subject kinds. Book, Music and Movie also serve as pivot and array indexes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DouBanSearch
{
   public enum SubjectType
   {
      Book,
      Music,
      Movie,
      None
   }
}
