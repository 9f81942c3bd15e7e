// Stand-in for the game's server: the pages that the client's web views load with a GET (the notice
// list /person/announce, a notice /people/announces/<id>, the gacha contents /gacha/contents and
// /webview/show?id=...), as plain HTML made from the masters.
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

namespace GameServer
{
    public static class Pages
    {
        public static string Get(GameState s, string path, NameValueCollection query)
        {
            var body = new StringBuilder();
            if (path == "/person/announce") {
                body.Append("<h1>Notices</h1><ul><li><a href=\"/people/announces/1\">Welcome</a></li></ul>");
            }
            else if (path.StartsWith("/people/announces/")) {
                body.Append("<h1>Notice " + WebUtility.HtmlEncode(path.Substring("/people/announces/".Length)) + "</h1><p>Welcome.</p>");
            }
            else if (path == "/gacha/contents") {
                int id;
                int.TryParse(query["gacha_id"], out id);
                var g = s.Masters.Gachas.FirstOrDefault(x => x.Id == id);
                if (g == null) { return null; }
                body.Append("<h1>" + WebUtility.HtmlEncode(g.Title) + "</h1><ul>");
                foreach (var c in g.CharacterIds) { body.Append("<li>character " + c + "</li>"); }
                foreach (var a in g.AccessoryIds) { body.Append("<li>accessory " + a + "</li>"); }
                body.Append("</ul>");
            }
            else if (path == "/webview/show") {
                body.Append("<h1>" + WebUtility.HtmlEncode(query["id"] ?? "") + "</h1>");
            }
            else {
                return null;
            }
            return "<html><body>" + body + "</body></html>";
        }
    }
}
