using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DouBanSearch
{
    /// <summary>
   /// 评论信息
   /// </summary>
   public class Review
   {
      /// <summary>
      /// 原始网页上的ID
      /// </summary>
      public string ID { get; set; }

      /// <summary>
      /// 标题
      /// </summary>
      public string Title { get; set; }

      /// <summary>
      /// 概要
      /// </summary>
      public string Summary { get; set; }

      /// <summary>
      /// 发帖人姓名
      /// </summary>
      public string AuthorName { get; set; }

      /// <summary>
      /// 发帖人头像链接
      /// </summary>
      public string AuthorHeadUri { get; set; }

      /// <summary>
      /// 发帖人个人网页链接
      /// </summary>
      public string AuthorPageUri { get; set; }

      /// <summary>
      /// 发帖人API链接
      /// </summary>
      public string AuthorApiUri { get; set; }

      /// <summary>
      /// 发表时间
      /// </summary>
      public DateTime PublishedTime { get; set; }

      /// <summary>
      /// 跟新时间
      /// </summary>
      public DateTime UpdatedTime { get; set; }

      /// <summary>
      /// 评论API
      /// </summary>
      public string ApiUri { get; set; }

      /// <summary>
      /// 图片链接
      /// </summary>
      public string ImageUri { get; set; }

      /// <summary>
      /// 评论链接
      /// </summary>
      public string PageUri { get; set; }

      /// <summary>
      /// 评论对象ID
      /// </summary>
      public string SubjectID { get; set; }

      /// <summary>
      /// 评论评分
      /// </summary>
      public Rate Rating { get; set; }
   }
}
