// Plain stand-in of the colour-grading package's camera effect: the blend amount as data; nothing is graded.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public float BlendAmount;
}

public sealed class AmplifyColorEffect : AmplifyColorBase { }
