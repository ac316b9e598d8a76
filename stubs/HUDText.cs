// Stand-in for the HUD Text add-on: the floating name label over a truck.
public class HUDText : UnityEngine.MonoBehaviour { }
