/*
 * Holds game-wide static state (money, diamonds, ball, part and achievement data, option lists,
 * statistics keys) and turns BigInteger amounts into short display strings. The formatters count
 * decimal digits in groups of three and pick a suffix from companyUnitLst by that count, so the
 * list must be filled before they run. While it is empty, or when a number has more groups than it
 * holds, getUnitString and getUnitOnePointString log a warning and return bare digits, and
 * getUnitSpaceString returns comma-grouped digits. MultiplyBigInteger divides each product by
 * 1000, which matches amounts carrying three implied decimal digits.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataUtils
{
    public static BigInteger _currentExp;
    public static BigInteger _currentLevelMaxExp;
    public static int _currentLevel;
    public static int unitlength;
    public static bool isMonryCome;
    public static int CountTimeToColdDownTime;
    public static SimpleJson.JsonArray LevelArray;
    public static bool IsinGuidance;
    public static RandomContent _randomContent;
    public static List<RandomContentText> _randomContentText;
    public static RandomContentSp _randomContentSP;
    public static List<RandomContentText> _randomContentTextSP;
    public static long timeD_value;
    public static accelerate _accelerate;
    public static OptionData teenthClipPosData;
    public static OptionData NormalBallColliderData;
    public static LanguageInfor _languageInfor;
    public static bool removeAds;
    public static bool isShowStop;
    public static bool SpecitalBuy;
    public static bool isShowGuidedScore;
    public static bool isHasGuidedScore;
    public static int isGuidedScoreClose;
    public static int randomFreetime;

    public static BigInteger _currentMoney = 0;
    public static BigInteger _collectMoney = 0;
    public static float _currentDiamond = 0f;
    public static List<WorldBallData> _worldBallDatas = new List<WorldBallData>();
    public static List<WorldBallData> _worldPartsDatas = new List<WorldBallData>();
    public static Dictionary<string, WorldAchievementsData> _worldAchievementsDatas = new Dictionary<string, WorldAchievementsData>();
    public static List<CurrentBallData> _currentBallDatas = new List<CurrentBallData>();
    public static List<CurrentPartData> _currentPartDatas = new List<CurrentPartData>();
    public static List<CurrentAchievementData> _currentAchievementsDatas = new List<CurrentAchievementData>();
    public static List<string> companyUnitLst = new List<string>();
    public static List<OptionData> _ballOptionData = new List<OptionData>();
    public static List<OptionData> _PartsOptionData = new List<OptionData>();
    public static List<AchievementOptionData> _achievementsData = new List<AchievementOptionData>();
    public static List<OptionData> _SettingsOptionData = new List<OptionData>();
    public static List<OptionData> _ShopOptionData = new List<OptionData>();
    public static List<OptionData> _BoostOptionData = new List<OptionData>();
    public static BaseBuff[] _AllBuffsList = new BaseBuff[4];
    public static float LoopCreateBallTime = 4f;
    public static float normalBallRadio = 0f;
    public static float GravityFoce = 1f;
    public static long FastCashCD = 0L;
    public static string CurrentLanguage = "EN";
    public static List<DashboardData> _dashboardData = new List<DashboardData>();
    public static AchievementBuriedPoint _achievementBuriedPoint = default(AchievementBuriedPoint);
    public static Dictionary<string, StatisticsData> statisticsDatas = new Dictionary<string, StatisticsData>();

    private static string str;
    private static string tmpStr;
    private static BigInteger intshift = new BigInteger(1000L);
    private int templength;

    /// <summary>
    /// Adds three zeros per unitNum: num 5 with unitNum 2 gives 5,000,000, which getUnitString
    /// labels with companyUnitLst[2].
    /// </summary>
    public static BigInteger getBigInteger(int num, int unitNum)
    {
        return num * new BigInteger(10L).pow(unitNum * 3);
    }

    /// <summary>
    /// Keeps only the leading group and does not round: 1234567 has 7 digits, and ceil(7/3)-1 = 2,
    /// so it keeps the first 7-6 = 1 digit and returns "1" + companyUnitLst[2]. The value 123 keeps
    /// all three digits and gets companyUnitLst[0].
    /// </summary>
    public static string getUnitString(BigInteger bigNum)
    {
        str = bigNum.ToString();
        int unitIndex = Mathf.CeilToInt(str.Length / 3f) - 1;
        if (unitIndex >= companyUnitLst.Count)
        {
            Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
            return str;
        }
        str = str.Substring(0, str.Length - unitIndex * 3) + companyUnitLst[unitIndex];
        return str;
    }

    /// <summary>
    /// Truncates to at most decimalPlace fractional digits. The suffix index comes out one group
    /// lower than getUnitString would pick, so the last three digits act as a fraction: 1234567
    /// gives "1.2" + companyUnitLst[1], where getUnitString gives "1" + companyUnitLst[2].
    /// </summary>
    public static string getUnitOnePointString(BigInteger bigNum, int decimalPlace = 1)
    {
        // Zero returns "0" with no suffix.
        if (bigNum == 0)
        {
            return "0";
        }
        str = bigNum.ToString();
        int remainder = str.Length % 3;
        int unitIndex = (str.Length - remainder) / 3;
        if (unitIndex >= companyUnitLst.Count)
        {
            Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
            return str;
        }
        if (str.Length > 6)
        {
            if (remainder == 0)
            {
                // When the length is a multiple of three, the whole top group is kept: 123456789
                // has unitIndex 3, keeps 9-6+1 = 4 digits ("1234"), and the index drops by two to
                // 1.
                str = str.Substring(0, str.Length - (unitIndex - 1) * 3 + decimalPlace);
                unitIndex -= 2;
            }
            else
            {
                // When the length is not a multiple of three, 12345678 has remainder 2 and
                // unitIndex 2, keeps 8-6+1 = 3 digits ("123"), and the index drops to 1.
                str = str.Substring(0, str.Length - unitIndex * 3 + decimalPlace);
                unitIndex--;
            }
            if (decimalPlace != 0)
            {
                // Only the first fractional digit is tested. If it is 0, the whole fraction is
                // dropped (1034567 → "10" → "1"); otherwise a point is inserted (1234567 → "12" →
                // "1.2").
                if (str.Substring(str.Length - decimalPlace, 1) == "0")
                {
                    str = str.Substring(0, str.Length - decimalPlace);
                }
                else
                {
                    str = str.Insert(str.Length - decimalPlace, ".");
                }
            }
        }
        else
        {
            // Up to six digits become a three-place decimal, then are cut to decimalPlace
            // places: 123456 → "123.456" → "123.4" and 1234 → "1.234" → "1.2". Shorter values are
            // padded with leading zeros first (123 → "0.123" → "0.1"). Trailing zeros are not
            // trimmed here, so 1000 gives "1.0".
            str = str.PadLeft(4, '0');
            if (decimalPlace != 0 && str.Length > 3)
            {
                str = str.Insert(str.Length - 3, ".");
            }
            str = str.Substring(0, str.Length - (3 - decimalPlace));
            unitIndex -= 2;
        }
        // Short values push the index below zero (1234 reaches -1), and it is clamped to the first
        // suffix.
        if (unitIndex <= 0)
        {
            unitIndex = 0;
        }
        return str + companyUnitLst[unitIndex];
    }

    /// <summary>
    /// Drops the lowest three digits, keeps needUnitNum comma-separated groups and names the rest
    /// with a suffix. For example, 1234567890123 / 1000 = 1234567890 has 4 groups; with needUnitNum
    /// 2, unitIndex is 2, so it keeps "1234" and returns "1,234" + companyUnitLst[2].
    /// </summary>
    public static string getUnitSpaceString(BigInteger bigNum, int needUnitNum)
    {
        bigNum /= 1000;
        tmpStr = bigNum.ToString();
        int groupCount = Mathf.CeilToInt(tmpStr.Length / 3f);
        int unitIndex = groupCount - needUnitNum;
        // When no suffix is needed or none is available, the whole quotient is comma-grouped:
        // 1234567000 / 1000 = 1234567 becomes "1,234,567".
        if (unitIndex >= companyUnitLst.Count || unitIndex <= 0)
        {
            if (tmpStr.Length > 3)
            {
                for (int i = 0; i < groupCount - 1; i++)
                {
                    // The offset 3*(i+1)+i counts the i commas already inserted to the right, so
                    // each new comma lands three digits further left.
                    tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
                }
            }
            return tmpStr;
        }
        tmpStr = tmpStr.Substring(0, tmpStr.Length - unitIndex * 3);
        for (int i = 0; i < needUnitNum - 1; i++)
        {
            tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
        }
        return tmpStr + companyUnitLst[unitIndex];
    }

    /// <summary>
    /// Integer division truncates: 2500 * 3000 / 1000 = 7500, which reads as 2.5 × 3 = 7.5 when
    /// both operands carry three implied decimals.
    /// </summary>
    public static BigInteger MultiplyBigInteger(BigInteger _integer0, BigInteger _integer1)
    {
        return _integer0 * _integer1 / intshift;
    }

    /// <summary>
    /// Counts the digits beyond eight and never goes below zero: 123456789 gives 1, and anything up
    /// to eight digits gives 0.
    /// </summary>
    public static int getBigIntegerIndex(BigInteger bigNum)
    {
        int index = bigNum.ToString().Length - 8;
        index = index > 0 ? index : 0;
        return index;
    }

    /// <summary>
    /// Divides by 10^unit with truncation before converting: 1234567 with unit 3 gives 1234.
    /// </summary>
    public static long getIntByUnit(BigInteger bigNum, int unit)
    {
        return (bigNum / new BigInteger(10L).pow(unit)).LongValue();
    }

    public static BigInteger GetBigIntegerInString(string strInt)
    {
        return new BigInteger(strInt, 10);
    }
}
