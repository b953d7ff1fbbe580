/*
 * Wraps PlayerPrefs for the language choice and the per-book unlock flags.
 */
using UnityEngine;

namespace ArBookApp
{
    public static class Prefrences
    {
        public const string LanguagePref = "LanguagePref";
        public const string BookId = "Book";
        //LangType
        public static LangType _LanguagePref
        {
            get
            {
                // Stored as 0 for English and 1 for anything else; an unset key defaults to 1, so
                // Hindi is the default.
                if (PlayerPrefs.GetInt(LanguagePref, 1) == 0)
                    return LangType.English;
                return LangType.Hindi;
            }
            set
            {
                if (value == LangType.English)
                    PlayerPrefs.SetInt(LanguagePref, 0);
                else
                    PlayerPrefs.SetInt(LanguagePref, 1);
            }
        }

        public static int GetBookStatus(int _BookId)
        {
            // The key is "Book" plus the id, e.g. 6 gives "Book6"; a value of 1 means unlocked.
            string _BookName = BookId + _BookId;
            // Book 6 counts as unlocked until a value is written for it; all other books count as
            // locked.
            if (_BookId == 6)
            {
                return PlayerPrefs.GetInt(_BookName, 1);
            }
            else
            {
                return PlayerPrefs.GetInt(_BookName, 0);
            }
        }

        public static void SetBookStatus(int _BookId, int _Val = 1)
        {
            string _BookName = BookId + _BookId;
            PlayerPrefs.SetInt(_BookName, _Val);
        }

    }
}
