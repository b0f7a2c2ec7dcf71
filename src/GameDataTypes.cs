/*
 * The data the game reads from src/Resources/Data/GameData.json (World*), the player's state
 * (Current*, AchievementBuriedPoint, BaseBuff) and the rows the lists draw (OptionData,
 * AchievementOptionData). Cash amounts carry three implied decimals: 1000 is $1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a list: cars and parts (price, money, state), boosts, shop and settings (texts).
/// </summary>
public class OptionData
{
    public string _mStrID;
    public int _indexID;
    public string _mlebel;
    public string _mScnedLabel;
    public string _mButtonText;
    public Sprite _msprite;
    /// <summary>What a car pays per crush.</summary>
    public BigInteger _mlebelPrice;
    /// <summary>What the next level costs (the buy button's text).</summary>
    public BigInteger _mlebelBtntext;
    /// <summary>A part's current value and unit.</summary>
    public string _mlebelData;
    public string _munitStr;
    public bool isLock;
    public bool IsUpgrades;
    public bool isMAX;
    public bool isNeedGery;
}

public class AchievementOptionData
{
    public string _StrID;
    public string _targetNum;
    public int _reworldNum;
    public string _unitStr;
    public bool isMAX;
    public bool canGather;
}

public class CurrentAchievementData
{
    public string _StrID;
    public int _mLevel;
    public int _reworldNum;
    public BigInteger _targetNum;
}

public class WorldAchievementsData
{
    public string _StrID;
    public string _unitStr;
    public int[] ReworldNum;
    public string[] TargetNum;
}

public struct AchievementBuriedPoint
{
    public BigInteger _CurshedNum;
    public BigInteger _TapAndBreak;
    public BigInteger _GatherIncome;
    public BigInteger _LifeTimeCash;
    public BigInteger _TimeInApp;
    public BigInteger _BoostTime;
}

/// <summary>
/// A running boost: seconds left, its stacks (mlevel) and the cash multiple it pays.
/// </summary>
public class BaseBuff
{
    public string _StrID;
    public int duration;
    public int mlevel;
    public int multiple = 1;
}

/// <summary>
/// A car or a crusher part from the data: prices and values by level.
/// </summary>
public class WorldBallData
{
    public string _StrID;
    public string _name;
    public string _spriteName;
    public string _unitStr;
    public int _maxLevel;
    public BigInteger _basePrice;
    /// <summary>Percent of the previous level's price, e.g. 115.</summary>
    public int _priceRate;
    public BigInteger _baseMoney;
    /// <summary>Percent of the previous level's money, e.g. 110.</summary>
    public int _moneyRate;
    /// <summary>A part's value at level 1 and what each level adds.</summary>
    public float _baseValue;
    public float _valueStep;

    /// <summary>The price of reaching the given level (level 1 is the first buy).</summary>
    public BigInteger PriceAt(int level)
    {
        return Grow(_basePrice, _priceRate, level);
    }

    /// <summary>What a car pays per crush at the given level.</summary>
    public BigInteger MoneyAt(int level)
    {
        return Grow(_baseMoney, _moneyRate, level);
    }

    public float ValueAt(int level)
    {
        return _baseValue + _valueStep * (Mathf.Max(level, 1) - 1);
    }

    private static BigInteger Grow(BigInteger start, int rate, int level)
    {
        int steps = Mathf.Max(level, 1) - 1;
        return start * new BigInteger(rate).pow(steps) / new BigInteger(100).pow(steps);
    }
}

public class CurrentBallData
{
    public string _StrID;
    public int _mLevel;
    public bool isUnlock;
}

public class CurrentPartData
{
    public string _StrID;
    public int _mLevel;
}

public class StatisticsData
{
    public string KeyValue;
}

public class LanguageInfor
{
    public Dictionary<string, string> Achievements = new Dictionary<string, string>();
}

public class RandomContent
{
    public float GemCount;
    public float FreeMoneyMulti;
    public float FreeMoneyTime;
}

public class RandomContentText
{
    public string StrID;
    public string Lebel;
    public string LebelText;
    public string Button1;
    public string Button2;
}

public class RandomContentSp
{
}

public class accelerate
{
}

public class DashboardData
{
}
