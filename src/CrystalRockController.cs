using UnityEngine;

/// <summary>
/// A crystal rock: "Meteo" for a meteor's crystal (used up once broken), else "Normal".
/// </summary>
public class CrystalRockController : MonoBehaviour
{
	public string type = "Normal";
}
