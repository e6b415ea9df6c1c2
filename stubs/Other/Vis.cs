// Stand-in for the audio-visualiser asset's components, used only as property types.
using UnityEngine;

public class VisManager : MonoBehaviour
{
}

public class VisDataGroup : MonoBehaviour
{
}

public class VisBaseController : MonoBehaviour
{
}
