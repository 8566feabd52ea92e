/*
 * A window whose Open shows Root without the click sound or OnOpened hook; Close is the base one.
 */
namespace Velnotia
{
    public class LevelRequiredUIController : AbstractUIConroller
    {
        public static LevelRequiredUIController Instance;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);
        }
    }
}
