// Stand-ins for plug-ins that src only names: AdvancedInputField, EasyMobile, and the OLDTVScreen camera effect (no drawing, keeps its two values).
using UnityEngine;

namespace AdvancedInputFieldPlugin {
    public class AdvancedInputField : MonoBehaviour { }
}

namespace EasyMobile { }

public class OLDTVScreen : MonoBehaviour {
    public float staticVertical;
    public float staticMagnetude;
}
