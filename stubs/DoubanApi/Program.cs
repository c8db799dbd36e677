// Stand-in for the douban API v1 (api.douban.com), which is gone: serves the Atom feeds and entries
// that the app reads, from catalogue.xml beside it, read on each request. The app keeps its URIs and
// reaches this through its HTTP proxy setting: dotnet run --project stubs/DoubanApi -- --urls http://127.0.0.1:PORT
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

XNamespace atom = "http://www.w3.org/2005/Atom";
XNamespace db = "http://www.douban.com/xmlns/";
XNamespace gd = "http://schemas.google.com/g/2005";
const string Kind = "{kind:regex(^(book|music|movie)$)}";

Func<string, string, XElement> link = (rel, href) => new XElement(atom + "link", new XAttribute("rel", rel), new XAttribute("href", href));

Func<string, XElement[]> subjectsOf = kind => XElement.Load(Path.Combine(AppContext.BaseDirectory, "catalogue.xml"))
    .Elements("subject").Where(s => s.Attribute("kind").Value == kind).ToArray();

Func<string, string, XElement> find = (kind, n) => subjectsOf(kind).FirstOrDefault(s => s.Attribute("n").Value == n);

Func<XElement, XElement> entryOf = subject =>
{
    string kind = subject.Attribute("kind").Value;
    string n = subject.Attribute("n").Value;
    string apiUri = "http://api.douban.com/" + kind + "/subject/" + n;
    return new XElement(atom + "entry",
        new XElement(atom + "id", apiUri),
        new XElement(atom + "title", subject.Element("title").Value),
        link("self", apiUri),
        link("alternate", "http://" + kind + ".douban.com/subject/" + n + "/"),
        link("image", "http://img3.douban.com/spic/s" + n + ".jpg"),
        new XElement(atom + "summary", subject.Element("summary").Value),
        subject.Elements().Where(e => e.Name.Namespace == db || e.Name.Namespace == gd));
};

Func<XElement, XElement> reviewOf = review =>
{
    string apiUri = "http://api.douban.com/review/" + review.Attribute("n").Value;
    string uid = review.Attribute("uid").Value;
    XElement subject = review.Parent;
    return new XElement(atom + "entry",
        new XElement(atom + "id", apiUri),
        new XElement(atom + "title", review.Element("title").Value),
        new XElement(atom + "author",
            new XElement(atom + "name", review.Attribute("author").Value),
            link("self", "http://api.douban.com/people/" + uid),
            link("alternate", "http://www.douban.com/people/" + uid + "/"),
            link("icon", "http://img3.douban.com/icon/u" + uid + ".jpg")),
        new XElement(atom + "summary", review.Element("summary").Value),
        link("self", apiUri),
        link("alternate", "http://www.douban.com/review/" + review.Attribute("n").Value + "/"),
        link("http://www.douban.com/2007#subject", "http://api.douban.com/" + subject.Attribute("kind").Value + "/subject/" + subject.Attribute("n").Value),
        new XElement(atom + "published", review.Attribute("published").Value),
        new XElement(atom + "updated", review.Attribute("updated").Value));
};

Func<XElement, IResult> atomResult = root =>
{
    root.Add(new XAttribute(XNamespace.Xmlns + "db", db), new XAttribute(XNamespace.Xmlns + "gd", gd));
    return Results.Text(root.ToString(), "application/atom+xml; charset=utf-8");
};

Func<HttpRequest, int> maxResults = request =>
{
    int max;
    return int.TryParse(request.Query["max-results"], out max) ? max : 10;
};

WebApplication app = WebApplication.Create(args);

// The subjects of that kind tagged so, in catalogue order, at most max-results.
app.MapGet("/" + Kind + "/subjects", (string kind, HttpRequest request) =>
{
    string tag = request.Query["tag"];
    return atomResult(new XElement(atom + "feed",
        new XElement(atom + "title", "带有标签 " + tag + " 的条目"),
        subjectsOf(kind).Where(s => s.Elements(db + "tag").Any(t => t.Attribute("name").Value == tag)).Take(maxResults(request)).Select(entryOf)));
});

app.MapGet("/" + Kind + "/subject/{n}", (string kind, string n) =>
{
    XElement subject = find(kind, n);
    return subject == null ? Results.NotFound() : atomResult(entryOf(subject));
});

// The subject's reviews, newest first, at most max-results.
app.MapGet("/" + Kind + "/subject/{n}/reviews", (string kind, string n, HttpRequest request) =>
{
    XElement subject = find(kind, n);
    if (subject == null)
    {
        return Results.NotFound();
    }
    return atomResult(new XElement(atom + "feed",
        new XElement(atom + "title", subject.Element("title").Value + " 的评论"),
        subject.Elements("review").OrderByDescending(r => DateTimeOffset.Parse(r.Attribute("published").Value)).Take(maxResults(request)).Select(reviewOf)));
});

app.Run();
