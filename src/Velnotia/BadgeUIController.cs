/*
 * Shows a localized badge-completion popup with the badge's title and image for three seconds,
 * then hides it and raises OnBadgeShown.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class BadgeUIController : AbstractUIConroller
    {
        private const float LifeTime = 3f;

        public static BadgeUIController Instance;

        public Text badgeMainText;
        public Text badgeDescriptionText;
        public Image badgeImage;

        public Action OnBadgeShown;

        private void Awake()
        {
            Instance = this;
        }

        public void ShowBadgeNotification(BadgeData data)
        {
            // The heading uses a fixed localization term, while the description uses the badge's
            // own title key.
            badgeMainText.GetComponent<Localize>().SetTerm("BadgeMissionCompleteKey");
            badgeDescriptionText.GetComponent<Localize>().SetTerm(data.titleKey);
            badgeImage.sprite = data.image;
            StartCoroutine(ShowBadge());

        }

        private IEnumerator ShowBadge()
        {
            // The root stays visible for LifeTime seconds, and OnBadgeShown runs just before it is
            // hidden.
            Root.SetActive(true);
            yield return new WaitForSeconds(LifeTime);
            if (OnBadgeShown != null)
            {
                OnBadgeShown();
            }
            Root.SetActive(false);
        }
    }
}
