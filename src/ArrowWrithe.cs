/*
 * Drives two optional Writhe components on an arrow with three presets, skipping any that is null.
 * Reset stops both. TwistInAir plays them continuously at speed 1 with ranges 3 and 5.
 * TwistForCollision plays a faster burst and ends with TransitionToStop(0.75f).
 */
using UnityEngine;

[System.Serializable]
public class ArrowWrithe {
    public Writhe middleWrithe;
    public Writhe endWrithe;
    
    public void Reset()
    {
		if (middleWrithe != null)
		{
			middleWrithe.Stop();
		}

		if (endWrithe != null)
		{
			endWrithe.Stop();
		}
    }
    
    public void TwistInAir()
    {
		if (middleWrithe != null)
		{
			middleWrithe.ChangeRange(3);
			middleWrithe.ChangeSpeed(1);
			middleWrithe.Play();
		}

		if (endWrithe != null)
		{
			endWrithe.ChangeRange(5);
			endWrithe.ChangeSpeed(1);
			endWrithe.Play();
		}
	}
	
    public void TwistForCollision()
    {
		// One shared Perlin base for both Writhes.
		float constraintRangePerlinBase = 50;
		if (middleWrithe != null)
		{
			middleWrithe.ChangePerlinBase(constraintRangePerlinBase);
			middleWrithe.Play();
			middleWrithe.ChangeRange(4);
			middleWrithe.ChangeSpeed(5);
			middleWrithe.TransitionToStop(0.75f);
		}

		if (endWrithe != null)
		{
			endWrithe.ChangePerlinBase(constraintRangePerlinBase);
			endWrithe.Play();
			endWrithe.ChangeRange(2);
			endWrithe.ChangeSpeed(5);
			endWrithe.TransitionToStop(0.75f);
		}
    }
}
