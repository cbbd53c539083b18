/*
 * Runs the web api library from the command line on one WebApiHandler. The three arguments become
 * an ApiData with a 10 second timeout. The calls run in order: Login, GetYears, Search on the
 * newest year, GetMailPlain of its first hit, then Logout. Exit code 2 means wrong arguments, 1 a
 * failed login and 0 a finished run. After login, an error in a call is printed but the run goes
 * on.
 */
using System;
using System.Linq;
using NLog;
using WebApi;

namespace Example
{
    /// <summary>
    /// Logs in, prints the archive's years, the newest year's mails and the first one as plain
    /// text, and logs out.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono Example.exe URL USER PASSWORD");
                return 2;
            }
            var api = new WebApiHandler(new ApiData { Url = args[0], Username = args[1], Password = args[2], Timeout = 10000 }, LogManager.GetCurrentClassLogger());

            var login = api.Login();
            if (PrintError("Login", login))
                return 1;
            // A reply can carry no error text and still no token, so this check catches that case
            // and prints the transport status and HTTP status code instead.
            if (login.result.token == null)
            {
                Console.WriteLine("Login failed: {0} {1}", login.response.Status, login.response.StatusCode);
                return 1;
            }
            Console.WriteLine("Logged in as {0} (uid {1})", login.result.username.content, login.result.username.uid);

            var years = api.GetYears();
            PrintError("GetYears", years);
            Console.WriteLine("Archive years: {0}", string.Join(", ", years.result.year));

            // Max throws on an empty sequence, so an archive without years skips the search. With
            // years 2024 and 2025, the search runs on 2025.
            if (years.result.year.Count > 0)
            {
                int newest = years.result.year.Max();
                var search = api.Search(newest);
                PrintError("Search", search);
                Console.WriteLine("Mails of {0}:", newest);
                foreach (var header in search.result.mailHeader)
                {
                    Console.WriteLine("  {0}  {1}  {2} -> {3}  {4}", header.id, header.date, header.from, header.to, header.subject);
                }
                // The first header is indexed below, so an empty result must not reach it.
                if (search.result.mailHeader.Count > 0)
                {
                    var plain = api.GetMailPlain(search.result.mailHeader[0].id, newest);
                    PrintError("GetMailPlain", plain);
                    Console.WriteLine("First mail as plain text:\n{0}", plain.result.mailData);
                }
            }

            PrintError("Logout", api.Logout());
            Console.WriteLine("Logged out");
            return 0;
        }

        private static bool PrintError(string call, WebApi.Base.Response response)
        {
            // Null counts as no error, since successful replies leave the error text null.
            if (string.IsNullOrEmpty(response.error.text))
            {
                return false;
            }
            Console.WriteLine("{0} failed: {1}", call, response.error.text);
            return true;
        }
    }
}
