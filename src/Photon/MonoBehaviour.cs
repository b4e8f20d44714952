/*
 * Base class that looks up this object's PhotonView on first access and caches it; while the
 * lookup returns null, it is retried on each read.
 */
namespace Photon
{
    using UnityEngine;

    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (this.pvCache == null)
                {
                    this.pvCache = PhotonView.Get(this);
                }

                return this.pvCache;
            }
        }
    }
}
