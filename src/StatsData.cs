/*
 * Serializable record of gameplay counters, all unsigned, plus the time spent defending. Counters
 * change through IncrementNumber, which picks a field by StatsNumber, and through IncrementTime;
 * both log a warning and ignore bad input. Additions saturate at uint.MaxValue instead of
 * wrapping, and the + operator merges two records field by field into a new one. Kill, hit and
 * miss totals are computed on each read.
 */
using UnityEngine;

[System.Serializable]
public class StatsData
{
    public const string logPrefix = "StatsData: ";
    public uint gruntKills;
    public uint armoredGruntKills;
    public uint dynamiteGruntKills;
    public uint mageKills;
    public uint ghostMageKills;
    public uint mageFireballKills;
    public uint cyclopsKills;
    public uint chargerKills;
    public uint airKills;
    public uint criticalHits;
    public uint normalHits;
    public uint ricochetHits;
    public uint longshotHits;
    public uint arrowsDribbled;
    public uint totalArrowsShot;
    public uint playerDeaths;
    public double timeDefending;

    /// <summary>
    /// Sums six kill counters; ghostMageKills, mageFireballKills and airKills are left out. It uses
    /// plain addition, not CheckedAddition.
    /// </summary>
    public uint totalKills { get { return gruntKills + armoredGruntKills + dynamiteGruntKills + mageKills + cyclopsKills + chargerKills; } }
    /// <summary>
    /// ricochetHits and longshotHits are not added here.
    /// </summary>
    public uint totalHits { get { return criticalHits + normalHits; } }
    /// <summary>
    /// Unsigned, so it assumes totalHits never exceeds totalArrowsShot; 20 shots with 7 hits gives
    /// 13.
    /// </summary>
    public uint arrowsMissed { get { return totalArrowsShot - totalHits; } }

    /// <summary>
    /// Clears every stored field, including playerDeaths and timeDefending.
    /// </summary>
    public void Reset()
    {
        gruntKills = 0;
        armoredGruntKills = 0;
        dynamiteGruntKills = 0;
        ghostMageKills = 0;
        mageFireballKills = 0;
        mageKills = 0;
        cyclopsKills = 0;
        chargerKills = 0;
        airKills = 0;
        criticalHits = 0;
        normalHits = 0;
        ricochetHits = 0;
        longshotHits = 0;
        arrowsDribbled = 0;
        totalArrowsShot = 0;
        timeDefending = 0;
        playerDeaths = 0;
    }

    public void IncrementTime(double time)
    {
        // Negative, NaN and infinite values are logged and ignored; zero is accepted and changes
        // nothing.
        if (time < 0 || double.IsNaN(time) || double.IsInfinity(time))
        {
            Debug.LogWarning(logPrefix + "Tried incrementing using an invalud time value of " + time);
            return;
        }

        timeDefending += time;
    }

    /// <summary>
    /// Each case adds through CheckedAddition; None and any value without a case log a warning and
    /// change nothing. The amount defaults to 1.
    /// </summary>
    public void IncrementNumber(StatsNumber statsNumber, uint amount = 1)
    {
        switch (statsNumber)
        {
            case StatsNumber.None:
                Debug.LogWarning(logPrefix + "Trying to increment None stat");
                break;
            case StatsNumber.GruntKills:
                gruntKills = CheckedAddition(gruntKills, amount);
                break;
            case StatsNumber.ArmoredGruntKills:
                armoredGruntKills = CheckedAddition(armoredGruntKills, amount);
                break;
            case StatsNumber.DynamiteGruntKills:
                dynamiteGruntKills = CheckedAddition(dynamiteGruntKills, amount);
                break;
            case StatsNumber.MageKills:
                mageKills = CheckedAddition(mageKills, amount);
                break;
            case StatsNumber.GhostMageKills:
                ghostMageKills = CheckedAddition(ghostMageKills, amount);
                break;
            case StatsNumber.CyclopsKills:
                cyclopsKills = CheckedAddition(cyclopsKills, amount);
                break;
            case StatsNumber.ChargerKills:
                chargerKills = CheckedAddition(chargerKills, amount);
                break;
            case StatsNumber.AirKills:
                airKills = CheckedAddition(airKills, amount);
                break;
            case StatsNumber.MageFireballKills:
                mageFireballKills = CheckedAddition(mageFireballKills, amount);
                break;
            case StatsNumber.CriticalHits:
                criticalHits = CheckedAddition(criticalHits, amount);
                break;
            case StatsNumber.NormalHits:
                normalHits = CheckedAddition(normalHits, amount);
                break;
            case StatsNumber.RicochetHits:
                ricochetHits = CheckedAddition(ricochetHits, amount);
                break;
            case StatsNumber.ArrowsDribbled:
                arrowsDribbled = CheckedAddition(arrowsDribbled, amount);
                break;
            case StatsNumber.TotalArrowsShot:
                totalArrowsShot = CheckedAddition(totalArrowsShot, amount);
                break;
            case StatsNumber.PlayerDeaths:
                playerDeaths = CheckedAddition(playerDeaths, amount);
                break;
            case StatsNumber.LongShots:
                longshotHits = CheckedAddition(longshotHits, amount);
                break;
            default:
                Debug.LogWarning(logPrefix + "Trying to increment unknown \"" + statsNumber + "\" stat");
                break;
        }
    }

    /// <summary>
    /// Saturating add: 4294967290 + 10 overflows in the checked block, and the catch returns
    /// uint.MaxValue (4294967295) instead of a wrapped 4.
    /// </summary>
    public static uint CheckedAddition(uint number, uint amount)
    {
        try
        {
            return checked(number + amount);
        }
        catch (System.OverflowException)
        {
            return uint.MaxValue;
        }
    }

    /// <summary>
    /// Omits mageFireballKills and longshotHits.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[StatsData: gruntKills={0}, armoredGruntKills={1}, dynamiteGruntKills={2}, mageKills={3}, ghostMageKills= {4}, cyclopsKills={5}, chargerKills={6}, airKills={7}, criticalHits={8}, normalHits={9}, ricochetHits={10}, arrowsDribbled={11}, totalArrowsShot={12}, playerDeaths={13}, timeDefending={14}]", gruntKills, armoredGruntKills, dynamiteGruntKills, mageKills, ghostMageKills, cyclopsKills, chargerKills, airKills, criticalHits, normalHits, ricochetHits, arrowsDribbled, totalArrowsShot, playerDeaths, timeDefending);
    }

    /// <summary>
    /// Builds a new record and leaves both operands unchanged; each counter saturates through
    /// CheckedAddition, while timeDefending is a plain double sum. A null operand throws
    /// NullReferenceException.
    /// </summary>
    public static StatsData operator +(StatsData s1, StatsData s2)
    {
        return new StatsData
        {
            gruntKills = CheckedAddition(s1.gruntKills, s2.gruntKills),
            armoredGruntKills = CheckedAddition(s1.armoredGruntKills, s2.armoredGruntKills),
            dynamiteGruntKills = CheckedAddition(s1.dynamiteGruntKills, s2.dynamiteGruntKills),
            mageKills = CheckedAddition(s1.mageKills, s2.mageKills),
            ghostMageKills = CheckedAddition(s1.ghostMageKills, s2.ghostMageKills),
            mageFireballKills = CheckedAddition(s1.mageFireballKills, s2.mageFireballKills),
            cyclopsKills = CheckedAddition(s1.cyclopsKills, s2.cyclopsKills),
            chargerKills = CheckedAddition(s1.chargerKills, s2.chargerKills),
            airKills = CheckedAddition(s1.airKills, s2.airKills),
            criticalHits = CheckedAddition(s1.criticalHits, s2.criticalHits),
            normalHits = CheckedAddition(s1.normalHits, s2.normalHits),
            ricochetHits = CheckedAddition(s1.ricochetHits, s2.ricochetHits),
            longshotHits = CheckedAddition(s1.longshotHits, s2.longshotHits),
            arrowsDribbled = CheckedAddition(s1.arrowsDribbled, s2.arrowsDribbled),
            totalArrowsShot = CheckedAddition(s1.totalArrowsShot, s2.totalArrowsShot),
            playerDeaths = CheckedAddition(s1.playerDeaths, s2.playerDeaths),
            timeDefending = s1.timeDefending + s2.timeDefending
        };
    }
}
