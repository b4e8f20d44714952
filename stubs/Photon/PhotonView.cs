// Stand-in for PUN's PhotonView: a network view id on a GameObject; RPCs by method name go through PhotonNetwork to the relay.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    // Scene views get fixed ids in the scene (owner 0 = the scene); PhotonNetwork.Instantiate gives actor * 1000 + n.
    public int viewID;
    public int ownerId;

    void Awake()
    {
        PhotonNetwork.Register(this);
    }

    public bool isMine
    {
        get { return ownerId == 0 ? PhotonNetwork.room == null || PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
    }

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }
}
