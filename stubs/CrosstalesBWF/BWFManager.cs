// Stand-in for Crosstales Bad Word Filter: replaces the words of a small list with asterisks.
using System.Text.RegularExpressions;
using Crosstales.BWF.Model;

namespace Crosstales.BWF.Model
{
    [System.Flags]
    public enum ManagerMask
    {
        BadWord = 1,
        DomainWord = 2,
        Capitalization = 4,
        Punctuation = 8,
        All = BadWord | DomainWord | Capitalization | Punctuation
    }
}

namespace Crosstales.BWF
{
    public static class BWFManager
    {
        static readonly Regex BadWords = new Regex(
            @"\b(fuck\w*|shit\w*|bitch\w*|bastard\w*|asshole\w*|cunt\w*|dick|dickhead|motherfucker\w*|whore\w*|slut\w*|piss\w*|wanker\w*|twat\w*|bollocks)\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>Only the bad-word part of the mask acts; the other managers have no stand-in.</summary>
        public static string ReplaceAll(string text, ManagerMask mask = ManagerMask.All)
        {
            if (string.IsNullOrEmpty(text) || (mask & ManagerMask.BadWord) == 0)
            {
                return text;
            }
            return BadWords.Replace(text, m => new string('*', m.Length));
        }
    }
}
