/*
 * Gives the player arrows with a DropRate percent chance, choosing evenly among the unlocked types
 * in DropType and granting between 1 and DropCount arrows.
 */
using UnityEngine;

public class LootDropper : MonoBehaviour
{
	[UnityEngine.SerializeField]
	private float m_DropRate;

	[UnityEngine.SerializeField]
	private Arrow.Type[] m_DropType;

	[UnityEngine.SerializeField]
	private int m_DropCount;

	public float DropRate
	{
		get
		{
			return m_DropRate;
		}
	}

	public Arrow.Type[] DropType
	{
		get
		{
			return m_DropType;
		}
	}

	public int DropCount
	{
		get
		{
			return m_DropCount;
		}
	}

	public void DropLoot(Vector3 position)
	{
		// The integer overload yields 0 to 99, so a DropRate of 25 passes for 25 of the 100
		// values.
		float random = UnityEngine.Random.Range(0, 100);

		if (random < DropRate)
		{
			int numUnlocked = 0;
			for (int i = 0; i < DropType.Length; ++i)
			{
				if (WeaponController.Instance.GetArrowInfo(DropType[i]).isUnlocked)
				{
					numUnlocked++;
				}
			}

			if (numUnlocked > 0) 
			{
				int rndDropIndex = UnityEngine.Random.Range (0, numUnlocked);
				uint rndDropCount = (uint)UnityEngine.Random.Range (1, DropCount + 1);
				
				// A second pass counts down over the unlocked entries only. With [locked A, B, C]
				// and an index of 1, B is skipped and C is chosen.
				for (int i = 0; i < DropType.Length; ++i)
				{
					if (WeaponController.Instance.GetArrowInfo(DropType[i]).isUnlocked)
					{
						if (rndDropIndex == 0)
						{
							StartCoroutine (WeaponController.Instance.UpdateArrowCount (DropType [i], rndDropCount));
							break;
						}
						rndDropIndex--;
					}
				}
			}
		}
	}
}
