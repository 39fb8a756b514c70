using UnityEngine.ResourceManagement.ResourceProviders;
using System.ComponentModel;
using UnityEngine.ResourceManagement.Util;
using UnityEngine.ResourceManagement;

namespace UnityEngine.AddressableAssets.Android
{
    /// <summary>
    /// Play Asset Delivery Option for fetching an asset bundle.
    /// </summary>
    [DisplayName("Play Asset Delivery Provider")]
    public class PlayAssetDeliveryAssetBundleProvider : AssetBundleProvider, IUpdateReceiver
    {
        /// <summary>
        /// Required by IUpdateReceiver; the empty body makes per-frame calls no-ops, leaving
        /// loading to AssetBundleProvider.
        /// </summary>
        public void Update(float unscaledDeltaTime)
        {
        }
    }
}
