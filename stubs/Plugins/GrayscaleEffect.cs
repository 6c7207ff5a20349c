// Stand-in for the grayscale image effect: a camera component keeping its shader; nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
    public Shader shader;
}
