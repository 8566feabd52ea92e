/*
 * Enemy health window: SetHealth passes a progress value to the bar and SetIcon replaces the enemy
 * picture. Open and Close toggle Root without the base click sound, and Awake stores the latest
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class EnemyHealthUIController : AbstractUIConroller
    {
        public static EnemyHealthUIController Instance;
        public ProgressBar enemyHpBar;
        public Image EnemyIconImage;

        void Awake()
        {
            Instance = this;
        }

        public void SetHealth(float progress)
        {
            enemyHpBar.SetProgress(progress);
        }

        public void SetIcon(Sprite enemyIconSprite) {
            EnemyIconImage.sprite = enemyIconSprite;
        }

        public override void Open()
        {
            SetInfoWindow(true);
        }

        public override void Close()
        {
            SetInfoWindow(false);
        }
    }
}
