using UnityEngine;

namespace SVR
{
    /// <summary>
    /// Goes on the main camera; Unity's messages drive AtwAPI.
    /// </summary>
    public class SvrManager : MonoBehaviour
    {
        void Start()
        {
            AtwAPI.AddCameraCommanBuffer(Camera.main);
        }
        void OnPostRender()
        {
            AtwAPI.PostRender();
        }
        void OnApplicationQuit()
        {
            AtwAPI.OnQuite();
        }
    }
}
