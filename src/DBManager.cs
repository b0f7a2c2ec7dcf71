/*
 * Loads the game data (Resources/Data/GameData.json) into GameDataUtils, restores the player's
 * state from PlayerPrefs (one JSON string under SaveKey) or the new-player defaults, and builds the
 * rows the lists draw. The state is saved when the app pauses or quits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJson;
using UnityEngine;

/// <summary>
/// The buff templates are kept on this component; all other loaded and restored state is stored in
/// the static fields of GameDataUtils.
/// </summary>
public class DBManager : MonoBehaviour
{
    /// <summary>
    /// StartLoading reads the whole save from this one key, and SaveData writes it back under the
    /// same key.
    /// </summary>
    private const string SaveKey = "GameSave";

    /// <summary>Buff templates by name (4Multi, 8Multi, CashX2, CashX4, CashX8, CashX16).</summary>
    public Dictionary<string, BaseBuff> buffDatas = new Dictionary<string, BaseBuff>();

    /// <summary>
    /// The order of these steps matters: RestoreState reads the world tables, LevelArray and
    /// buffDatas that LoadTables fills, and BuildRows reads the restored achievements. The car and
    /// part rows are refreshed last because they read the restored money.
    /// </summary>
    public void StartLoading()
    {
        JsonObject data = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(Resources.Load<TextAsset>("Data/GameData").text);
        LoadTables(data);

        string saved = PlayerPrefs.GetString(SaveKey);
        // A missing or empty save becomes an empty object, so each field in RestoreState falls
        // back to its default.
        JsonObject save = string.IsNullOrEmpty(saved) ? new JsonObject() : SimpleJson.SimpleJson.DeserializeObject<JsonObject>(saved);
        // The game data's achievement array is passed so that the achievement order follows the
        // data, not the save.
        RestoreState(save, (JsonArray)data["achievements"]);

        BuildRows(data);
        RefreshBallRows();
        RefreshPartRows();
    }

    private void LoadTables(JsonObject data)
    {
        // Every table is cleared before it is filled, so a second StartLoading replaces the data
        // instead of appending to it.
        GameDataUtils.companyUnitLst.Clear();
        foreach (object unit in (JsonArray)data["units"])
        {
            GameDataUtils.companyUnitLst.Add((string)unit);
        }

        GameDataUtils.statisticsDatas.Clear();
        foreach (KeyValuePair<string, object> pair in (JsonObject)data["statistics"])
        {
            GameDataUtils.statisticsDatas[pair.Key] = new StatisticsData { KeyValue = (string)pair.Value };
        }

        GameDataUtils._languageInfor = new LanguageInfor();
        foreach (KeyValuePair<string, object> pair in (JsonObject)data["achievementTitles"])
        {
            GameDataUtils._languageInfor.Achievements[pair.Key] = (string)pair.Value;
        }

        // Cars and parts have the same shape, so both are loaded into WorldBallData lists.
        LoadWorldItems((JsonArray)data["cars"], GameDataUtils._worldBallDatas);
        LoadWorldItems((JsonArray)data["parts"], GameDataUtils._worldPartsDatas);

        GameDataUtils._worldAchievementsDatas.Clear();
        foreach (JsonObject item in (JsonArray)data["achievements"])
        {
            // Both arrays are per-tier and indexed by achievement level. Targets are kept as
            // strings and become BigInteger in RestoreState, so they can be larger than an int.
            JsonArray rewards = (JsonArray)item["ReworldNum"];
            JsonArray targets = (JsonArray)item["TargetNum"];
            WorldAchievementsData world = new WorldAchievementsData();
            world._StrID = item.GetString("_StrID");
            world._unitStr = item.GetString("unit");
            world.ReworldNum = new int[rewards.Count];
            world.TargetNum = new string[targets.Count];
            for (int i = 0; i < rewards.Count; i++)
            {
                world.ReworldNum[i] = Convert.ToInt32(rewards[i], CultureInfo.InvariantCulture);
            }
            for (int i = 0; i < targets.Count; i++)
            {
                world.TargetNum[i] = Convert.ToString(targets[i], CultureInfo.InvariantCulture);
            }
            // The entries are keyed by _StrID, so a duplicate ID overwrites the earlier entry.
            GameDataUtils._worldAchievementsDatas[world._StrID] = world;
        }

        buffDatas.Clear();
        foreach (KeyValuePair<string, object> pair in (JsonObject)data["buffs"])
        {
            JsonObject item = (JsonObject)pair.Value;
            // The template's _StrID is its key in the buffs object, which is the id that SaveData
            // writes and RestoreState looks up.
            buffDatas[pair.Key] = new BaseBuff { _StrID = pair.Key, duration = item.GetInt("duration"), multiple = item.GetInt("multiple") };
        }

        // The level table stays as raw JSON, and each entry is read later through ToString into a
        // BigInteger.
        GameDataUtils.LevelArray = (JsonArray)data["levels"];

        JsonObject random = (JsonObject)data["random"];
        GameDataUtils._randomContent = new RandomContent();
        GameDataUtils._randomContent.GemCount = random.GetFloat("GemCount");
        GameDataUtils._randomContent.FreeMoneyMulti = random.GetFloat("FreeMoneyMulti");
        GameDataUtils._randomContent.FreeMoneyTime = random.GetFloat("FreeMoneyTime");
        GameDataUtils._randomContentText = new List<RandomContentText>();
        foreach (JsonObject item in (JsonArray)data["randomTexts"])
        {
            RandomContentText text = new RandomContentText();
            text.StrID = item.GetString("StrID");
            text.Lebel = item.GetString("Lebel");
            text.LebelText = item.GetString("LebelText");
            text.Button1 = item.GetString("Button1");
            text.Button2 = item.GetString("Button2");
            GameDataUtils._randomContentText.Add(text);
        }
        // A missing randomFreetime reads as 0.
        GameDataUtils.randomFreetime = data.ContainsKey("randomFreetime") ? Convert.ToInt32(data["randomFreetime"], CultureInfo.InvariantCulture) : 0;
    }

    private static void LoadWorldItems(JsonArray items, List<WorldBallData> target)
    {
        target.Clear();
        foreach (JsonObject item in items)
        {
            WorldBallData world = new WorldBallData();
            world._StrID = item.GetString("_StrID");
            world._name = item.GetString("name");
            world._spriteName = item.GetString("sprite");
            // A missing unit becomes an empty string, and missing prices become "0", so the
            // BigInteger constructors always get a string.
            world._unitStr = item.GetString("unit") ?? string.Empty;
            world._maxLevel = item.GetInt("maxLevel");
            world._basePrice = new BigInteger(item.GetString("basePrice") ?? "0");
            world._priceRate = item.GetInt("priceRate");
            world._baseMoney = new BigInteger(item.GetString("baseMoney") ?? "0");
            world._moneyRate = item.GetInt("moneyRate");
            world._baseValue = item.GetFloat("baseValue");
            world._valueStep = item.GetFloat("valueStep");
            target.Add(world);
        }
    }

    /// <summary>
    /// Sets every saved field from save, or its new-player default when absent.
    /// </summary>
    private void RestoreState(JsonObject save, JsonArray achievementTable)
    {
        // ReadBig turns a missing or empty value into 0.
        GameDataUtils._currentMoney = ReadBig(save, "money");
        GameDataUtils._collectMoney = ReadBig(save, "collectMoney");
        GameDataUtils._currentDiamond = save.GetFloat("diamond");
        GameDataUtils._currentLevel = save.GetInt("level");
        GameDataUtils._currentExp = ReadBig(save, "exp");
        // A saved max experience is used as it is; otherwise it is derived from the level table.
        if (save.ContainsKey("levelMaxExp"))
        {
            GameDataUtils._currentLevelMaxExp = ReadBig(save, "levelMaxExp");
        }
        else
        {
            // The index is capped at the last entry: level 0 with 10 entries reads LevelArray[0],
            // and level 12 reads LevelArray[9]. This is the same rule AddCurrentExpUnit uses.
            int next = Mathf.Min(GameDataUtils._currentLevel, GameDataUtils.LevelArray.Count - 1);
            GameDataUtils._currentLevelMaxExp = new BigInteger(GameDataUtils.LevelArray[next].ToString());
        }

        JsonObject cars = ReadObject(save, "cars");
        GameDataUtils._currentBallDatas.Clear();
        // One state entry is made per world car, in table order, so index i matches
        // _worldBallDatas[i] and the row at i. Cars that appear only in the save are dropped, and
        // new cars get the defaults.
        for (int i = 0; i < GameDataUtils._worldBallDatas.Count; i++)
        {
            string id = GameDataUtils._worldBallDatas[i]._StrID;
            JsonObject car = ReadObject(cars, id);
            CurrentBallData current = new CurrentBallData();
            current._StrID = id;
            // New-player defaults: the first car starts at level 1 and the others at 0, and the
            // first two cars are unlocked.
            current._mLevel = car.ContainsKey("level") ? car.GetInt("level") : (i == 0 ? 1 : 0);
            current.isUnlock = car.ContainsKey("unlock") ? car.GetBoolean("unlock") : i <= 1;
            GameDataUtils._currentBallDatas.Add(current);
        }

        JsonObject parts = ReadObject(save, "parts");
        GameDataUtils._currentPartDatas.Clear();
        foreach (WorldBallData world in GameDataUtils._worldPartsDatas)
        {
            CurrentPartData current = new CurrentPartData();
            current._StrID = world._StrID;
            // A part with no saved level starts at level 1.
            current._mLevel = parts.ContainsKey(world._StrID) ? parts.GetInt(world._StrID) : 1;
            GameDataUtils._currentPartDatas.Add(current);
        }

        JsonObject achievements = ReadObject(save, "achievements");
        GameDataUtils._currentAchievementsDatas.Clear();
        foreach (JsonObject item in achievementTable)
        {
            // The entry is looked up by ID in the table that LoadTables filled from the same
            // array.
            WorldAchievementsData world = GameDataUtils._worldAchievementsDatas[item.GetString("_StrID")];
            CurrentAchievementData current = new CurrentAchievementData();
            current._StrID = world._StrID;
            current._mLevel = achievements.GetInt(world._StrID);
            // The tier is capped at the last entry: with 3 tiers and level 5, tier 2 is used, so a
            // finished achievement keeps its last target and reward.
            int tier = Mathf.Min(current._mLevel, world.ReworldNum.Length - 1);
            current._reworldNum = world.ReworldNum[tier];
            current._targetNum = new BigInteger(world.TargetNum[tier]);
            GameDataUtils._currentAchievementsDatas.Add(current);
        }

        JsonObject counters = ReadObject(save, "counters");
        AchievementBuriedPoint point = default(AchievementBuriedPoint);
        // Missing counters read as 0 through ReadBig.
        point._CurshedNum = ReadBig(counters, "Curshed");
        point._TapAndBreak = ReadBig(counters, "TapAndBreak");
        point._GatherIncome = ReadBig(counters, "GatherIncome");
        point._LifeTimeCash = ReadBig(counters, "LifeTimeCash");
        point._TimeInApp = ReadBig(counters, "TimeInApp");
        point._BoostTime = ReadBig(counters, "BoostTime");
        GameDataUtils._achievementBuriedPoint = point;

        JsonArray buffs = save.ContainsKey("buffs") ? (JsonArray)save["buffs"] : new JsonArray();
        // The fallback buff for each slot when the saved slot holds no running buff; slot i uses
        // slotIDs[i].
        string[] slotIDs = { "4Multi", "8Multi", "CashX2", "CashX4" };
        for (int i = 0; i < GameDataUtils._AllBuffsList.Length; i++)
        {
            JsonObject saved = i < buffs.Count ? (JsonObject)buffs[i] : new JsonObject();
            BaseBuff buff = new BaseBuff();
            // Negative saved durations are clamped to 0.
            buff.duration = Mathf.Max(saved.GetInt("duration"), 0);
            buff.mlevel = saved.GetInt("mlevel");
            BaseBuff template;
            // A saved buff counts as running only if its id names a known template and time is
            // left. For example, {id:"CashX8", duration:30} in slot 0 keeps CashX8, while the same
            // buff with duration 0 falls back to 4Multi.
            bool running = buffDatas.TryGetValue(saved.GetString("id") ?? string.Empty, out template) && buff.duration > 0;
            if (!running)
            {
                template = buffDatas[slotIDs[i]];
            }
            buff._StrID = template._StrID;
            // A running buff keeps its saved multiple if one is present; otherwise the template's
            // multiple is used.
            buff.multiple = running && saved.ContainsKey("multiple") ? saved.GetInt("multiple") : template.multiple;
            GameDataUtils._AllBuffsList[i] = buff;
        }

        GameDataUtils.FastCashCD = save.GetLong("fastCashCD");
        GameDataUtils.removeAds = save.GetBoolean("removeAds");
        GameDataUtils.SpecitalBuy = save.GetBoolean("specitalBuy");
        GameDataUtils.isHasGuidedScore = save.GetBoolean("hasGuidedScore");
        GameDataUtils.isGuidedScoreClose = save.GetInt("guidedScoreClose");
        // Guidance is on when the flag is absent, so a new player starts in guidance.
        GameDataUtils.IsinGuidance = !save.ContainsKey("inGuidance") || save.GetBoolean("inGuidance");
        // This flag is not saved, so it is always false after loading.
        GameDataUtils.isShowGuidedScore = false;
        // Time since the last save, in ConvertDateTimeInt units. It is floored at 0 when the clock
        // reads earlier than the saved quit time, and it is 0 when nothing was saved.
        GameDataUtils.timeD_value = save.ContainsKey("quitTime") ? Math.Max(TimeHelper.ConvertDateTimeInt(DateTime.Now) - save.GetLong("quitTime"), 0L) : 0L;
    }

    private void BuildRows(JsonObject data)
    {
        string carPath = EnumUtils.GetTexturePackPath(TexturePackPath.WorldCarTexGroup);
        string uiPath = EnumUtils.GetTexturePackPath(TexturePackPath.UIMain);

        // The car and part rows are emptied here and rebuilt by RefreshBallRows and
        // RefreshPartRows, which StartLoading calls right after.
        GameDataUtils._ballOptionData.Clear();
        GameDataUtils._PartsOptionData.Clear();

        GameDataUtils._achievementsData.Clear();
        foreach (CurrentAchievementData current in GameDataUtils._currentAchievementsDatas)
        {
            WorldAchievementsData world = GameDataUtils._worldAchievementsDatas[current._StrID];
            AchievementOptionData row = new AchievementOptionData();
            row._StrID = current._StrID;
            row._targetNum = current._targetNum.ToString();
            row._reworldNum = current._reworldNum;
            row._unitStr = world._unitStr;
            // The achievement is at maximum once its level reaches the last tier index: with 3
            // tiers, that is level 2 or higher.
            row.isMAX = current._mLevel >= world.ReworldNum.Length - 1;
            row.canGather = false;
            GameDataUtils._achievementsData.Add(row);
        }

        BuildTextRows((JsonArray)data["boosts"], GameDataUtils._BoostOptionData, uiPath);
        BuildTextRows((JsonArray)data["shop"], GameDataUtils._ShopOptionData, uiPath);
        BuildTextRows((JsonArray)data["settings"], GameDataUtils._SettingsOptionData, uiPath);
    }

    private static void BuildTextRows(JsonArray items, List<OptionData> target, string path)
    {
        target.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            JsonObject item = (JsonObject)items[i];
            OptionData row = new OptionData();
            row._mStrID = item.GetString("_StrID");
            // _indexID is the item's position in its data array.
            row._indexID = i;
            row._mlebel = item.GetString("label");
            row._mScnedLabel = item.GetString("secondLabel");
            row._mButtonText = item.GetString("buttonText");
            row._msprite = PPTextureManage.getInstance().LoadAtlasSprite(path, item.GetString("sprite"));
            target.Add(row);
        }
    }

    /// <summary>
    /// Recomputes the car rows from _worldBallDatas/_currentBallDatas and the current cash, one row
    /// per car, updating existing rows in place.
    /// </summary>
    public static void RefreshBallRows()
    {
        string path = EnumUtils.GetTexturePackPath(TexturePackPath.WorldCarTexGroup);
        for (int i = 0; i < GameDataUtils._worldBallDatas.Count; i++)
        {
            WorldBallData world = GameDataUtils._worldBallDatas[i];
            // Assumes that the state list lines up by index with the world list, which
            // RestoreState sets up.
            CurrentBallData current = GameDataUtils._currentBallDatas[i];
            // RowAt reuses the row objects that already exist and adds rows only where the list is
            // shorter.
            OptionData row = RowAt(GameDataUtils._ballOptionData, i);
            row._mStrID = world._StrID;
            row._indexID = i;
            row._mlebel = world._name + " Lv." + current._mLevel;
            row._msprite = PPTextureManage.getInstance().LoadAtlasSprite(path, world._spriteName);
            row.isLock = !current.isUnlock;
            row.IsUpgrades = current._mLevel > 0;
            row.isMAX = current._mLevel >= world._maxLevel;
            // The income at the current level; caculateUnLuckType adds these up for the cars that
            // are owned.
            row._mlebelPrice = world.MoneyAt(current._mLevel);
            // The button shows the price of the next level, or of the maximum level once it is
            // reached: at level 3 of 10, this is PriceAt(4).
            row._mlebelBtntext = world.PriceAt(row.isMAX ? world._maxLevel : current._mLevel + 1);
            // The row is greyed out when the car is locked, at maximum level, or the player cannot
            // afford the price.
            row.isNeedGery = row.isLock || row.isMAX || GameDataUtils._currentMoney < row._mlebelBtntext;
        }
    }

    /// <summary>
    /// Recomputes the part rows (value, unit, next price, state), updating existing rows in place.
    /// </summary>
    public static void RefreshPartRows()
    {
        string path = EnumUtils.GetTexturePackPath(TexturePackPath.UIMain);
        for (int i = 0; i < GameDataUtils._worldPartsDatas.Count; i++)
        {
            WorldBallData world = GameDataUtils._worldPartsDatas[i];
            CurrentPartData current = GameDataUtils._currentPartDatas[i];
            OptionData row = RowAt(GameDataUtils._PartsOptionData, i);
            row._mStrID = world._StrID;
            row._indexID = i;
            row._mlebel = world._name;
            row._msprite = PPTextureManage.getInstance().LoadAtlasSprite(path, world._spriteName);
            // The value is shown with up to two decimals: 1.5 shows "1.5", 2.0 shows "2" and 1.256
            // shows "1.26".
            row._mlebelData = world.ValueAt(current._mLevel).ToString("0.##", CultureInfo.InvariantCulture);
            row._munitStr = world._unitStr;
            row.isLock = false;
            // Parts are never locked and always count as upgradable.
            row.IsUpgrades = true;
            row.isMAX = current._mLevel >= world._maxLevel;
            row._mlebelBtntext = world.PriceAt(row.isMAX ? world._maxLevel : current._mLevel + 1);
            row.isNeedGery = row.isMAX || GameDataUtils._currentMoney < row._mlebelBtntext;
        }
    }

    /// <summary>
    /// Pads the list with blank rows up to index: with 2 rows and index 4, three rows are added.
    /// </summary>
    private static OptionData RowAt(List<OptionData> rows, int index)
    {
        while (rows.Count <= index)
        {
            rows.Add(new OptionData());
        }
        return rows[index];
    }

    public void SaveData()
    {
        JsonObject save = new JsonObject();
        // BigInteger values are stored as strings, and ReadBig parses them back.
        save.Add("money", GameDataUtils._currentMoney.ToString());
        save.Add("collectMoney", GameDataUtils._collectMoney.ToString());
        save.Add("diamond", GameDataUtils._currentDiamond);
        save.Add("level", GameDataUtils._currentLevel);
        save.Add("exp", GameDataUtils._currentExp.ToString());
        save.Add("levelMaxExp", GameDataUtils._currentLevelMaxExp.ToString());

        JsonObject cars = new JsonObject();
        foreach (CurrentBallData current in GameDataUtils._currentBallDatas)
        {
            JsonObject car = new JsonObject();
            car.Add("level", current._mLevel);
            car.Add("unlock", current.isUnlock);
            // Cars are keyed by ID, so loading matches them by ID and not by position.
            cars[current._StrID] = car;
        }
        save.Add("cars", cars);

        JsonObject parts = new JsonObject();
        foreach (CurrentPartData current in GameDataUtils._currentPartDatas)
        {
            parts[current._StrID] = current._mLevel;
        }
        save.Add("parts", parts);

        JsonObject achievements = new JsonObject();
        foreach (CurrentAchievementData current in GameDataUtils._currentAchievementsDatas)
        {
            // Only the level is saved; the reward and target are derived from the tier again on
            // load.
            achievements[current._StrID] = current._mLevel;
        }
        save.Add("achievements", achievements);

        AchievementBuriedPoint point = GameDataUtils._achievementBuriedPoint;
        JsonObject counters = new JsonObject();
        counters.Add("Curshed", point._CurshedNum.ToString());
        counters.Add("TapAndBreak", point._TapAndBreak.ToString());
        counters.Add("GatherIncome", point._GatherIncome.ToString());
        counters.Add("LifeTimeCash", point._LifeTimeCash.ToString());
        counters.Add("TimeInApp", point._TimeInApp.ToString());
        counters.Add("BoostTime", point._BoostTime.ToString());
        save.Add("counters", counters);

        JsonArray buffs = new JsonArray();
        foreach (BaseBuff buff in GameDataUtils._AllBuffsList)
        {
            JsonObject item = new JsonObject();
            // An empty slot is saved as an empty object so that slot positions stay aligned; on
            // load, it falls back to the slot's default template.
            if (buff != null)
            {
                item.Add("id", buff._StrID);
                item.Add("duration", buff.duration);
                item.Add("mlevel", buff.mlevel);
                item.Add("multiple", buff.multiple);
            }
            buffs.Add(item);
        }
        save.Add("buffs", buffs);

        save.Add("fastCashCD", GameDataUtils.FastCashCD);
        save.Add("removeAds", GameDataUtils.removeAds);
        save.Add("specitalBuy", GameDataUtils.SpecitalBuy);
        save.Add("hasGuidedScore", GameDataUtils.isHasGuidedScore);
        save.Add("guidedScoreClose", GameDataUtils.isGuidedScoreClose);
        save.Add("inGuidance", GameDataUtils.IsinGuidance);
        // The quit time lets the next load compute timeD_value.
        save.Add("quitTime", TimeHelper.ConvertDateTimeInt(DateTime.Now));
        PlayerPrefs.SetString(SaveKey, save.ToString());
        // PlayerPrefs.Save writes the preferences to storage now, instead of waiting for Unity to
        // do it later.
        PlayerPrefs.Save();
    }

    private void OnApplicationPause(bool pause)
    {
        // The state is saved only when pausing, not when resuming.
        if (pause)
        {
            SaveData();
        }
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }

    private static BigInteger ReadBig(JsonObject obj, string key)
    {
        string value = obj.GetString(key);
        return string.IsNullOrEmpty(value) ? new BigInteger(0L) : new BigInteger(value);
    }

    private static JsonObject ReadObject(JsonObject obj, string key)
    {
        object value;
        // A missing key or a value that is not an object gives an empty object, so the nested
        // reads fall back to their defaults.
        return obj.TryGetValue(key, out value) && value is JsonObject ? (JsonObject)value : new JsonObject();
    }
}
