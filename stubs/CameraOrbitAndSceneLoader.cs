// Stand-ins for two outside assets (not their makers' code): the camera orbit, which keeps the car it turns
// round, and the scene loader, which loads a scene through the engine stand-in.
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_CameraOrbit : MonoBehaviour
{
    public Transform Target;

    public void SetTarget(Transform target) => Target = target;
}

public class bl_SceneLoader : MonoBehaviour
{
    public void LoadLevel(string level) => SceneManager.LoadScene(level);
}
