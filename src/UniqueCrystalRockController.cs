using UnityEngine;

/// <summary>
/// The planet's one big crystal rock: it holds a limited stock (the Crystal_Unique_Rock counter).
/// </summary>
public class UniqueCrystalRockController : CrystalRockController
{
	/// <summary>
	/// Takes up to n crystals from the stock and returns how many it took.
	/// </summary>
	public int ExtractCrystal(int n)
	{
		int extracted = Mathf.Min(n, MainActivity.getInstance().getNumObject("Crystal_Unique_Rock"));
		MainActivity.getInstance().removeNumObject("Crystal_Unique_Rock", extracted, false);
		return extracted;
	}
}
