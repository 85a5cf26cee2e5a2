// Plays Unity's part on the stand-ins: SvrManager on the main camera, six frames, then quit.
using SVR;
using UnityEngine;

Camera.main = new Camera();
SvrManager manager = new SvrManager();
manager.SendMessage("Start");
for (int frame = 1; frame <= 6; frame++)
{
    Debug.Log("frame " + frame);
    Camera.main.Render();
    manager.SendMessage("OnPostRender");
}
manager.SendMessage("OnApplicationQuit");
