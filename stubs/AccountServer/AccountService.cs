// Stand-in for the game's account web service: answers register.php, login.php, push.php,
// getposition.php, leaderboard.php, recover.php and pushemail.php in the text formats the game's
// client (Authentication, AccountUtility, ResubmitEmailField) parses. Accounts live in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace AccountServer
{
    public class AccountService
    {
        class Account
        {
            public string Token;
            public string Username;
            public string Password;
            public int Level = 1;
            public int Exp;
            public int Kills;
            public int Deaths;
            public int GamesPlayed;
            public int GamesWon;
            public int GamesLost;
            public int ZombieKills;
        }

        // In registration order, which also breaks ties in the rankings. One thread serves all requests.
        readonly List<Account> accounts = new List<Account>();
        HttpListener listener;
        Thread thread;

        public int Port { get; private set; }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            thread.Join();
            listener = null;
            thread = null;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener closed by Stop()
                }
                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    // The client went away mid-answer; nothing to do.
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string text;

            if (request.HttpMethod != "POST")
            {
                status = 405;
                text = "Error: POST only.";
            }
            else
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(body);

                // Only the page name counts, so any base path (e.g. /mentol/) works.
                string page = request.Url.AbsolutePath;
                page = page.Substring(page.LastIndexOf('/') + 1);

                text = Answer(page, form);
                if (text == null)
                {
                    status = 404;
                    text = "Error: unknown page.";
                }
            }

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        string Answer(string page, NameValueCollection form)
        {
            switch (page)
            {
                case "register.php": return Register(form["username"], form["password"]);
                case "login.php": return Login(form["username"], form["password"]);
                case "push.php": return Push(form);
                case "getposition.php": return GetPosition(form["username"]);
                case "leaderboard.php": return Leaderboard(form["id"]);
                case "recover.php": return Recover(form["email"]);
                case "pushemail.php": return PushEmail(form["token"], form["email"]);
                default: return null;
            }
        }

        string Register(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                return "Error: missing username or password.";
            if (!IsValidName(username))
                return "Error: invalid username.";
            if (FindByName(username) != null)
                return "Username already used.";

            accounts.Add(new Account
            {
                Token = Guid.NewGuid().ToString("N"),
                Username = username,
                Password = password
            });
            return "Registered Successfully";
        }

        // success;token;username;level;exp;kills;deaths;gamesPlayed;gamesWon;zombieKills;spbotKills;spWin;spLose;gamesPlayedsP
        // as AccountUtility.ParseAccountData reads it; the last four are not kept here and are always 0.
        string Login(string username, string password)
        {
            Account account = FindByName(username);
            if (account == null || string.IsNullOrEmpty(password) || account.Password != password)
                return "Username or password incorrect.";

            return string.Join(";", "success", account.Token, account.Username,
                account.Level, account.Exp, account.Kills, account.Deaths,
                account.GamesPlayed, account.GamesWon, account.ZombieKills, 0, 0, 0, 0);
        }

        string Push(NameValueCollection form)
        {
            Account account = FindByToken(form["token"]);
            if (account == null)
                return "Error: unknown token.";

            string[] names = { "level", "kills", "deaths", "gamesPlayed", "gamesWon", "gamesLost", "zombieKills" };
            var values = new int[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                if (!int.TryParse(form[names[i]], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
                    return "Error: bad " + names[i] + ".";
            }
            // The client sends experience as float.ToString(), which may use a decimal comma.
            double exp;
            string expText = (form["exp"] ?? "").Replace(',', '.');
            if (!double.TryParse(expText, NumberStyles.Float, CultureInfo.InvariantCulture, out exp))
                return "Error: bad exp.";

            account.Level = values[0];
            account.Exp = (int)exp;
            account.Kills = values[1];
            account.Deaths = values[2];
            account.GamesPlayed = values[3];
            account.GamesWon = values[4];
            account.GamesLost = values[5];
            account.ZombieKills = values[6];
            return "Progress saved.";
        }

        // 1-based place in the Kills ranking; 0 for an unknown user (the client int.Parses the text).
        string GetPosition(string username)
        {
            List<Account> ranking = Ranking("Kills");
            int index = ranking.FindIndex(a => a.Username == username);
            return (index + 1).ToString(CultureInfo.InvariantCulture);
        }

        // One line per account, each ending in "\n": username;kills;deaths;level;gamesPlayed;gamesWon;gamesLost;zombieKills
        string Leaderboard(string id)
        {
            List<Account> ranking = Ranking(id);
            if (ranking == null)
                return "Error: unknown leaderboard.";

            var text = new StringBuilder();
            foreach (Account a in ranking)
            {
                text.Append(string.Join(";", a.Username, a.Kills, a.Deaths, a.Level,
                    a.GamesPlayed, a.GamesWon, a.GamesLost, a.ZombieKills));
                text.Append('\n');
            }
            return text.ToString();
        }

        // No mail is sent; a known address just gets a different answer.
        string Recover(string email)
        {
            if (string.IsNullOrEmpty(email) || FindByName(email) == null)
                return "Unsuccessful.";
            return "Recovery email sent.";
        }

        // The e-mail becomes the account's username; ResubmitEmailField wants exactly "success".
        string PushEmail(string token, string email)
        {
            Account account = FindByToken(token);
            if (account == null)
                return "Error: unknown token.";
            if (string.IsNullOrEmpty(email) || !IsValidName(email))
                return "Error: invalid email.";
            Account owner = FindByName(email);
            if (owner != null && owner != account)
                return "Email already in use.";

            account.Username = email;
            return "success";
        }

        // Accounts sorted by the stat descending, ties in registration order; null for an unknown id.
        List<Account> Ranking(string id)
        {
            switch (id)
            {
                case "Played": return accounts.OrderByDescending(a => a.GamesPlayed).ToList();
                case "Kills": return accounts.OrderByDescending(a => a.Kills).ToList();
                default: return null;
            }
        }

        Account FindByName(string username)
        {
            return accounts.Find(a => a.Username == username);
        }

        Account FindByToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return null;
            return accounts.Find(a => a.Token == token);
        }

        // Names go into ';'- and line-separated answers, so they may not hold those characters.
        static bool IsValidName(string name)
        {
            return name.IndexOfAny(new[] { ';', '\n', '\r' }) < 0;
        }
    }
}
