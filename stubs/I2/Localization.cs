// Stand-in for I2 Localization: no language data is shipped, so a term reads as itself in language "en".
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode
        {
            get { return "en"; }
        }

        public static string GetTermTranslation(string Term)
        {
            return Term;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermTranslation(Term);
        }
    }

    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        void OnEnable()
        {
            OnLocalize();
        }

        /// <summary>
        /// The secondary term is ignored in this stub. I2 Localization stores it as the secondary
        /// term.
        /// </summary>
        public void SetTerm(string primary, string secondary = null)
        {
            mTerm = primary;
            OnLocalize();
        }

        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }
            string translation = LocalizationManager.GetTermTranslation(mTerm);
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = translation;
            }
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null)
            {
                tmp.text = translation;
            }
        }
    }
}
