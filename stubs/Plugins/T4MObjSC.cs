// Stand-in for the T4M terrain asset's T4MObjSC: marks a terrain object; nothing is drawn.
using UnityEngine;

public class T4MObjSC : MonoBehaviour { }
