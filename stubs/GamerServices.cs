// Stand-in for XNA's GamerServices, the sign-in and billing service, which MonoGame does not
// have. It is not rebuilt: it holds only the members the game calls, signs no one in, and its
// marketplace sells nothing, so the game stays in the trial.
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition
    {
        BottomRight
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static NotificationPosition NotificationPosition { get; set; }

        /// <summary>
        /// Unpaid: true unless a test sets it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// Nothing is offered and nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// There is one device, chosen at once.
        /// </summary>
        public static System.IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, System.AsyncCallback callback, object state)
        {
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(System.IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
