// Stand-in for PUN's PhotonHandler: the hidden runner whose frames deliver PhotonNetwork's messages and callbacks.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Update();
    }

    void LateUpdate()
    {
        PhotonNetwork.LateUpdate();
    }

    void OnApplicationQuit()
    {
        PhotonNetwork.Close();
    }
}
