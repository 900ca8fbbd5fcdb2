/*
 * Fills the SongValues tables of average values. AddEffects writes fixed arrays of 11, 7, 18, 10
 * and 6 floats into Effects 0 to 4. Each SetupN method calls SetSilence, which gives one song, 0
 * to 6, a two-value zero array and marks it set.
 */
using UnityEngine;

public partial class SongValues
{
	public struct Song
	{
		public float[] AverageValues;
		/// <summary>
		/// Only SetSilence sets this here, and only after AverageValues has been assigned.
		/// </summary>
		public bool IsSet;
	}
	
	public struct Effect
	{
		public float[] AverageValues;
	}


	/// <summary>
	/// The Effects elements are structs, but assigning through the array index writes to the stored
	/// element, not to a copy. Effects must already hold at least five entries.
	/// </summary>
	void AddEffects ()
	{
		Effects[0].AverageValues = new float[] {
			0.0002454196f,
			0.0003591504f,
			0.0004140133f,
			0.0004059461f,
			0.0004704775f,
			0.0004577944f,
			0.0003789055f,
			0.0003076705f,
			0.0002053763f,
			0.0001596303f,
			0.0001157145f
		};
		
		Effects[1].AverageValues = new float[] {
			5.012332E-08f,
			0.0001651942f,
			0.0003303374f,
			0.0005813091f,
			0.0005144069f,
			0.0002731306f,
			0.0001210377f
		};
		
		Effects[2].AverageValues = new float[] {
			2.506166E-07f,
			0.00034440475f,
			0.000688238f,
			0.0011138294f,
			0.00097040524f,
			0.00060248974f,
			0.0002534086f,
			0.00012936609f,
			9.947151E-05f,
			0.0001513967f,
			0.0004164819f,
			0.0006434105f,
			0.000914773f,
			0.0007744677f,
			0.0006215173f,
			0.0003996902f,
			0.0002410366f,
			0.0001649128f
		};
		
		Effects[3].AverageValues = new float[] {
			5.012332E-08f,
			5.602217E-05f,
			0.0002196032f,
			0.0004316834f,
			0.0005117945f,
			0.0004790278f,
			0.0004079421f,
			0.0002659344f,
			0.0001868364f,
			0.0001020858f
		};
		
		Effects[4].AverageValues = new float[] {
			5.012332E-08f,
			3.978383E-05f,
			0.0001251126f,
			0.0001851248f,
			0.0002067258f,
			0.0001379295f
		};
	}

	// The soundtracks are silent placeholders, so each song's spectrum is that of silence.
	void SetSilence (int song)
	{
		Songs[song].AverageValues = new float[] { 0f, 0f };
		Songs[song].IsSet = true;
	}

	/// <summary>
	/// Each Setup method has its song index fixed in code, so Songs needs at least seven entries or
	/// Setup6 throws IndexOutOfRangeException.
	/// </summary>
	void Setup0 () { SetSilence(0); }
	void Setup1 () { SetSilence(1); }
	void Setup2 () { SetSilence(2); }
	void Setup3 () { SetSilence(3); }
	void Setup4 () { SetSilence(4); }
	void Setup5 () { SetSilence(5); }
	void Setup6 () { SetSilence(6); }
}
