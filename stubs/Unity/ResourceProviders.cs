// Stand-in for the Addressables package (UnityEngine.ResourceManagement and its ResourceProviders
// and Util namespaces), not the real package. Only what the project's bundle provider builds on.
using UnityEngine.ResourceManagement.Util;

namespace UnityEngine.ResourceManagement
{
    /// <summary>Providers that implement this receive an Update call from the resource manager each frame.</summary>
    public interface IUpdateReceiver
    {
        /// <summary>Called once per frame with the unscaled time since the previous call.</summary>
        void Update(float unscaledDeltaTime);
    }
}

namespace UnityEngine.ResourceManagement.Util
{
    /// <summary>An object the resource manager builds from data and then initializes with its id and data.</summary>
    public interface IInitializableObject
    {
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    /// <summary>Base of the resource providers: carries the id that resource locations use to find a provider.</summary>
    public abstract class ResourceProviderBase : IInitializableObject
    {
        /// <summary>The id given at initialization; null until then.</summary>
        protected string m_ProviderId;

        /// <summary>Unique id of this provider; the full type name unless Initialize gave another.</summary>
        public virtual string ProviderId
        {
            get
            {
                if (string.IsNullOrEmpty(m_ProviderId))
                    m_ProviderId = GetType().FullName;
                return m_ProviderId;
            }
        }

        /// <summary>Takes the provider id from <paramref name="id"/> (kept when empty); the data is not used.</summary>
        public virtual bool Initialize(string id, string data)
        {
            if (!string.IsNullOrEmpty(id))
                m_ProviderId = id;
            return true;
        }

        public override string ToString()
        {
            return ProviderId;
        }
    }

    /// <summary>Provider of asset bundles. The stand-in loads no bundles: content comes from the host's catalogue.</summary>
    public class AssetBundleProvider : ResourceProviderBase
    {
    }
}
