// Game's own cub skin window: the shared menu cub previews, the cub in the scene wears.
namespace Velnotia
{
    public class CubSkinChangerUIController : SkinWindowUIController
    {
        public static CubSkinChangerUIController Instance;

        protected override bool WornInGame
        {
            get { return SkinManager.Instance.IsCubAndInstantiated(); }
        }

        private void Awake()
        {
            Instance = this;
        }
    }
}
