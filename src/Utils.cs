using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers shared by the whole game: angles and directions, arrival tests, time and
/// remaining-time texts, language and country, the once-a-day popups, version string, mission and
/// helmet texts, the terms and privacy pages, shuffles, animator direction setters, and AES-128 for
/// the receipt server's packet.
/// Angles are in degrees, counter-clockwise from +x (0 is right, 90 is up), unless a name says
/// radian.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Distance under which IsArrived counts a position as reached when no threshold is given.
    /// </summary>
    private const float k_ArrivedThreshold = 0.01f;

    private const string k_DoNotShowTodayKeyPrefix = "DoNotShowToday_";
    private const string k_DateKeyFormat = "yyyyMMdd";

    /// <summary>
    /// The rich-text colours of a mission's goal values: cleared in cyan, not yet cleared in pink
    /// (the colours WeaponInfoPanel uses for a met and an unmet requirement).
    /// </summary>
    private const string k_MissionClearColor = "<color=#10FFFF>";
    private const string k_MissionNotClearColor = "<color=#FF0072>";
    private const string k_ColorEnd = "</color>";

    private const int k_BytesPerMegaByte = 1024 * 1024;

    private static readonly DateTime k_UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static bool m_IsLanguageSet;
    private static SystemLanguage m_Language;
    private static BuildVersion m_BuildVersion;

    #region Angles and directions

    public static Vector2 AngleToDirection(float angleDegree)
    {
        float angleRadian = angleDegree * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(angleRadian), Mathf.Sin(angleRadian));
    }

    public static Vector3 AngleToDirectionVector3(float angleDegree)
    {
        return AngleRadianToDirectionVector3(angleDegree * Mathf.Deg2Rad);
    }

    public static Vector3 AngleRadianToDirectionVector3(float angleRadian)
    {
        return new Vector3(Mathf.Cos(angleRadian), Mathf.Sin(angleRadian), 0f);
    }

    /// <summary>
    /// The direction's angle in the XY plane, from -180 to 180.
    /// </summary>
    public static float DirectionToAngle(Vector3 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The angle of the line from one position to another.
    /// </summary>
    public static float CalAngleDegree(Vector3 from, Vector3 to)
    {
        return DirectionToAngle(to - from);
    }

    /// <summary>
    /// A rotation about z that turns +x towards the target, plus offsetDegree (art drawn pointing up
    /// needs 90).
    /// </summary>
    public static Quaternion CalAngle(Vector3 from, Vector3 to, float offsetDegree = 0f)
    {
        return Quaternion.AngleAxis(CalAngleDegree(from, to) + offsetDegree, Vector3.forward);
    }

    /// <summary>
    /// Rounds to the nearest multiple of unit, e.g. 100 with unit 45 gives 90 and 350 gives 360.
    /// </summary>
    public static float GetRoundToSpeicalFloat(float value, float unit)
    {
        return Mathf.Round(value / unit) * unit;
    }

    /// <summary>
    /// Snaps a free direction to the nearest of the eight compass directions, as a unit vector.
    /// </summary>
    public static Vector3 FreeTo8Direction(Vector3 direction)
    {
        return AngleToDirectionVector3(GetRoundToSpeicalFloat(DirectionToAngle(direction), 45f));
    }

    /// <summary>
    /// The direction in the XY plane with length 1; z is dropped.
    /// </summary>
    public static Vector3 NormalizeXY(Vector3 vector)
    {
        float magnitude = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
        if (magnitude == 0f)
        {
            return Vector3.zero;
        }

        return new Vector3(vector.x / magnitude, vector.y / magnitude, 0f);
    }

    public static float SqrMagnitudeXY(Vector3 vector)
    {
        return vector.x * vector.x + vector.y * vector.y;
    }

    /// <summary>
    /// A random point on the circle of radius 1.
    /// </summary>
    public static Vector2 RandomOnUnitCircle()
    {
        float angleRadian = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
        return new Vector2(Mathf.Cos(angleRadian), Mathf.Sin(angleRadian));
    }

    /// <summary>
    /// Moves only x towards targetX by at most maxDistanceDelta, without overshooting.
    /// </summary>
    public static Vector3 MoveTowardsX(Vector3 position, float targetX, float maxDistanceDelta)
    {
        position.x = Mathf.MoveTowards(position.x, targetX, maxDistanceDelta);
        return position;
    }

    #endregion

    #region Arrival and bounds

    public static bool IsArrived(float current, float target, float threshold = k_ArrivedThreshold)
    {
        return Mathf.Abs(target - current) <= threshold;
    }

    public static bool IsArrived(Vector3 current, Vector3 target, float threshold = k_ArrivedThreshold)
    {
        return (target - current).sqrMagnitude <= threshold * threshold;
    }

    /// <summary>
    /// Whether the position lies inside the bounds in the XY plane; z is not compared.
    /// </summary>
    public static bool IsInnerBounds(Bounds bounds, Vector3 position)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        return position.x >= min.x && position.x <= max.x
            && position.y >= min.y && position.y <= max.y;
    }

    /// <summary>
    /// Maps value from [fromMin, fromMax] onto [toMin, toMax] linearly. Values outside the from
    /// range give the nearer end (a screen narrower than 9:16 keeps the 9:16 layout), and either
    /// range may run downwards.
    /// </summary>
    public static float MapInterval(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        if (fromMax == fromMin)
        {
            return toMin;
        }

        float rate = Mathf.Clamp01((value - fromMin) / (fromMax - fromMin));
        return toMin + (toMax - toMin) * rate;
    }

    #endregion

    #region Animator and renderers

    /// <summary>
    /// Sets MoveX and MoveY to the nearest of the eight directions, each -1, 0 or 1.
    /// </summary>
    public static void SetAnimatorMoveXYByDegree8Direction(Animator animator, float angleDegree)
    {
        SetAnimatorMoveXY(animator, GetRoundToSpeicalFloat(angleDegree, 45f));
    }

    /// <summary>
    /// Sets MoveX and MoveY to the nearest of the four directions (up, down, left, right).
    /// </summary>
    public static void SetAnimatorMoveXYByDegree4Direction(Animator animator, float angleDegree)
    {
        SetAnimatorMoveXY(animator, GetRoundToSpeicalFloat(angleDegree, 90f));
    }

    /// <summary>
    /// For an eight-way mover with four-way animations: the angle is snapped to eight directions,
    /// and a diagonal faces sideways (its horizontal part), while straight up and down stay.
    /// </summary>
    public static void SetAnimatorMoveXYByDegree8To4Direction(Animator animator, float angleDegree)
    {
        float angleRadian = GetRoundToSpeicalFloat(angleDegree, 45f) * Mathf.Deg2Rad;
        float moveX = Mathf.Round(Mathf.Cos(angleRadian));
        float moveY = Mathf.Round(Mathf.Sin(angleRadian));

        if (moveX != 0f)
        {
            moveY = 0f;
        }

        animator.SetFloat(MetaData.k_Hash_MoveX, moveX);
        animator.SetFloat(MetaData.k_Hash_MoveY, moveY);
    }

    private static void SetAnimatorMoveXY(Animator animator, float snappedAngleDegree)
    {
        float angleRadian = snappedAngleDegree * Mathf.Deg2Rad;
        animator.SetFloat(MetaData.k_Hash_MoveX, Mathf.Round(Mathf.Cos(angleRadian)));
        animator.SetFloat(MetaData.k_Hash_MoveY, Mathf.Round(Mathf.Sin(angleRadian)));
    }

    /// <summary>
    /// Lower objects are drawn in front, by the same rule as the SortingOrder component.
    /// </summary>
    public static void SetSortingOrder(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.sortingOrder = (int)(spriteRenderer.transform.position.y * -100);
    }

    public static void DeactiveChildrens(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    public static void DestoryChildrens(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// A weapon's upgrade level badge: hidden at level 0, "+N" above it.
    /// </summary>
    public static void SetWeaponUpgradeLevelText(Image upgradeLevelBg, Text upgradeLevelText, int upgradeLevel)
    {
        bool show = upgradeLevel > 0;
        upgradeLevelBg.gameObject.SetActive(show);
        upgradeLevelText.gameObject.SetActive(show);
        upgradeLevelText.text = show ? "+" + upgradeLevel.ToString() : string.Empty;
    }

    #endregion

    #region Shuffles

    /// <summary>
    /// Shuffles in place (Fisher-Yates), for lists and arrays alike; also callable as list.Shuffle().
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static void ShuffleArray<T>(T[] array)
    {
        Shuffle(array);
    }

    #endregion

    #region Time

    /// <summary>
    /// Time since startTime (a UTC time the game stored). Negative when the clock was set back.
    /// </summary>
    public static TimeSpan GetElapsedTime(DateTime startTime)
    {
        return UnbiasedTime.Instance.UtcNow() - startTime;
    }

    /// <summary>
    /// Time left of a period of durationSeconds that began at startTime; negative once it is over.
    /// </summary>
    public static TimeSpan GetRemainTime(DateTime startTime, int durationSeconds)
    {
        return startTime.AddSeconds(durationSeconds) - UnbiasedTime.Instance.UtcNow();
    }

    /// <summary>
    /// The time left as "HH:MM:SS", never below zero.
    /// </summary>
    public static string GetRemainTimeText(DateTime startTime, int durationSeconds)
    {
        TimeSpan remainTime = GetRemainTime(startTime, durationSeconds);
        if (remainTime < TimeSpan.Zero)
        {
            remainTime = TimeSpan.Zero;
        }

        return TimeSpanToStringHHMMSS(remainTime);
    }

    /// <summary>
    /// Seconds until the next given weekday at hour o'clock, local time; a moment already past this
    /// week gives next week's.
    /// </summary>
    public static int RemainTimeNext(DayOfWeek dayOfWeek, int hour)
    {
        DateTime now = UnbiasedTime.Instance.Now();
        int dayCount = ((int)dayOfWeek - (int)now.DayOfWeek + 7) % 7;
        DateTime target = now.Date.AddDays(dayCount).AddHours(hour);

        if (target <= now)
        {
            target = target.AddDays(7);
        }

        return (int)(target - now).TotalSeconds;
    }

    /// <summary>
    /// Game modes are open at the weekend: from Saturday until the start of Monday, local time
    /// (GameModePanel counts down to Monday 00:00).
    /// </summary>
    public static bool IsGameModeDay()
    {
        DayOfWeek dayOfWeek = UnbiasedTime.Instance.Now().DayOfWeek;
        return dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday;
    }

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC, the unit of the cloud saves' modified times.
    /// </summary>
    public static long ConvertToUnixTimestamp(DateTime dateTime)
    {
        return (long)(dateTime.ToUniversalTime() - k_UnixEpoch).TotalMilliseconds;
    }

    /// <summary>
    /// Whole years from birthDate until today.
    /// </summary>
    public static int GetAge(DateTime birthDate)
    {
        DateTime today = UnbiasedTime.Instance.Now().Date;
        int age = today.Year - birthDate.Year;

        if (birthDate.Date > today.AddYears(-age))
        {
            age--;
        }

        return age;
    }

    /// <summary>
    /// "HH:MM:SS", or "HH : MM : SS" with withSpace; hours are not wrapped at 24.
    /// </summary>
    public static string TimeToStringHHMMSS(int totalSeconds, bool withSpace)
    {
        if (totalSeconds < 0)
        {
            totalSeconds = 0;
        }

        string separator = withSpace ? " : " : ":";
        int hours = totalSeconds / 3600;
        int minutes = totalSeconds % 3600 / 60;
        int seconds = totalSeconds % 60;

        return hours.ToString("00") + separator + minutes.ToString("00") + separator + seconds.ToString("00");
    }

    public static string TimeSpanToStringHHMMSS(TimeSpan timeSpan)
    {
        return TimeToStringHHMMSS((int)timeSpan.TotalSeconds, false);
    }

    /// <summary>
    /// "MM:SS"; minutes are not wrapped at 60.
    /// </summary>
    public static string TimeToStringMMSS(int totalSeconds)
    {
        if (totalSeconds < 0)
        {
            totalSeconds = 0;
        }

        return (totalSeconds / 60).ToString("00") + ":" + (totalSeconds % 60).ToString("00");
    }

    /// <summary>
    /// A total play time as "H:MM:SS".
    /// </summary>
    public static string TimeToString(TimeSpan timeSpan)
    {
        int totalSeconds = Math.Max(0, (int)timeSpan.TotalSeconds);
        return (totalSeconds / 3600).ToString() + ":" + (totalSeconds % 3600 / 60).ToString("00") + ":" + (totalSeconds % 60).ToString("00");
    }

    #endregion

    #region Once-a-day popups

    /// <summary>
    /// False only when "do not show today" was ticked for this popup today (local date).
    /// </summary>
    public static bool CanShowPopupToday(string popupKey)
    {
        string key = k_DoNotShowTodayKeyPrefix + popupKey;
        if (!PlayerPrefs.HasKey(key))
        {
            return true;
        }

        return PlayerPrefs.GetString(key) != GetTodayKey();
    }

    public static void SetDoNotShowPopupToday(string popupKey, bool doNotShowToday)
    {
        PlayerPrefs.SetString(k_DoNotShowTodayKeyPrefix + popupKey, doNotShowToday ? GetTodayKey() : string.Empty);
    }

    private static string GetTodayKey()
    {
        return UnbiasedTime.Instance.Now().ToString(k_DateKeyFormat, CultureInfo.InvariantCulture);
    }

    #endregion

    #region Game texts

    /// <summary>
    /// The floor as the current difficulty shows it, its floor prefix text before the number.
    /// </summary>
    public static string GetFloorString(string floorNumber)
    {
        DifficultyInfo difficultyInfo = GameData.Instance.difficulties[Global.Instance.difficultyId];
        return GameData.Instance.text[difficultyInfo.floorPrefixTextId] + floorNumber;
    }

    /// <summary>
    /// "chapterId_floorNumber" of a stage (or game mode), the name analytics and logs use.
    /// </summary>
    public static string GetChapterAndFloorName(string stageId)
    {
        StageInfo stageInfo = GameData.Instance.stages[stageId];
        return stageInfo.chapterId + "_" + stageInfo.floorNumber;
    }

    /// <summary>
    /// A distance in metres, e.g. "1,234m", as the stage records show it.
    /// </summary>
    public static string GetDistanceString(float distance)
    {
        return distance.ToString("#,##0") + "m";
    }

    /// <summary>
    /// A stage id without its version suffix, the part from the last '_' on (ids above the first
    /// difficulty carry one); an id without '_' is returned as it is.
    /// </summary>
    public static string RemoveStageVersionString(string stageId)
    {
        int index = stageId.LastIndexOf('_');
        if (index <= 0)
        {
            return stageId;
        }

        return stageId.Substring(0, index);
    }

    /// <summary>
    /// The mission's description text filled with its goal: {0} intParam1, {1} the display name of
    /// stringParam1 (a weapon, helmet or item id, or a text key), {2} intParam2, {3} the same for
    /// stringParam2. The goal values are coloured by isClear.
    /// </summary>
    public static string GetMissionDescription(MissionInfo missionInfo, bool isClear)
    {
        string colorStart = isClear ? k_MissionClearColor : k_MissionNotClearColor;

        string description = string.Format(GameData.Instance.text[missionInfo.descriptionTextId],
            colorStart + missionInfo.intParam1.ToString() + k_ColorEnd,
            colorStart + GetDisplayName(missionInfo.stringParam1) + k_ColorEnd,
            colorStart + missionInfo.intParam2.ToString() + k_ColorEnd,
            colorStart + GetDisplayName(missionInfo.stringParam2) + k_ColorEnd);

        return SelectPostPosition(description);
    }

    /// <summary>
    /// One line per effect of the helmet: the effect's description text with its value as {0}.
    /// Rates that multiply (gold, exp, damage, speed ...) show the percent they add, chances and
    /// time cuts their percent, a weapon id the weapon's name, anything else the value itself.
    /// </summary>
    public static string GetHelmetEffectString(HelmetInfo helmetInfo)
    {
        StringBuilder builder = new StringBuilder();

        AppendHelmetEffect(builder, helmetInfo.effect1Type, helmetInfo.effect1Value, helmetInfo.effect1DescTextId);
        AppendHelmetEffect(builder, helmetInfo.effect2Type, helmetInfo.effect2Value, helmetInfo.effect2DescTextId);
        AppendHelmetEffect(builder, helmetInfo.effect3Type, helmetInfo.effect3Value, helmetInfo.effect3DescTextId);

        return SelectPostPosition(builder.ToString());
    }

    private static void AppendHelmetEffect(StringBuilder builder, string effectType, string effectValue, string descTextId)
    {
        if (string.IsNullOrEmpty(descTextId))
        {
            return;
        }

        if (builder.Length > 0)
        {
            builder.Append('\n');
        }

        builder.Append(string.Format(GameData.Instance.text[descTextId], GetHelmetEffectValueString(effectType, effectValue)));
    }

    private static string GetHelmetEffectValueString(string effectType, string effectValue)
    {
        if (string.IsNullOrEmpty(effectValue))
        {
            return string.Empty;
        }

        if (GameData.Instance.weapons.ContainsKey(effectValue))
        {
            return GetDisplayName(effectValue);
        }

        float value;
        if (!float.TryParse(effectValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return effectValue;
        }

        switch (effectType)
        {
            // Multipliers: 1.2 adds 20%.
            case "GoldRateUp":
            case "ExpRateUp":
            case "ItemRateUp":
            case "PrimaryWeaponDamageUp":
            case "SecondaryWeaponDamageUp":
            case "BulletTimeRate":
            case "MoveSpeedRate":
            case "ItemMagnetScale":
                return Mathf.RoundToInt((value - 1f) * 100f).ToString();

            // Chances and shares of time removed: 0.1 is 10%.
            case "RefillSecondaryWeapon":
            case "RetryFuelFreeRate":
            case "ReviveRate":
            case "EvadeRate":
            case "PrimaryWeaponInstallSpeedUp":
            case "SecondaryWeaponInstallSpeedUp":
                return Mathf.RoundToInt(value * 100f).ToString();

            default:
                return effectValue;
        }
    }

    /// <summary>
    /// The shown name of a weapon, helmet or item id; a text key gives its text; anything else is
    /// returned as it is.
    /// </summary>
    private static string GetDisplayName(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return string.Empty;
        }

        GameData gameData = GameData.Instance;

        if (gameData.weapons.ContainsKey(id))
        {
            return gameData.text[gameData.weapons[id].upgradeInfoArray[0].nameTextId];
        }

        if (gameData.helmets.ContainsKey(id))
        {
            return gameData.text[gameData.helmets[id].displayNameTextId];
        }

        if (gameData.items.ContainsKey(id))
        {
            return gameData.text[gameData.items[id].displayNameTextId];
        }

        string text;
        if (gameData.text.TryGetValue(id, out text))
        {
            return text;
        }

        return id;
    }

    #endregion

    #region Korean post-positions

    /// <summary>
    /// Korean particles that depend on the word before them, written in the texts as both forms,
    /// e.g. "을(를)", "이(가)", "은(는)", "과(와)", "으로(로)" (either form first). The first form of
    /// each pair follows a final consonant, the second a vowel.
    /// </summary>
    private static readonly string[,] k_PostPositionPairs =
    {
        { "을", "를" },
        { "이", "가" },
        { "은", "는" },
        { "과", "와" },
        { "으로", "로" },
        { "이랑", "랑" },
        { "이나", "나" },
        { "아", "야" },
    };

    private static readonly Regex k_PostPositionRegex = new Regex(@"(으로|이랑|이나|을|를|이|가|은|는|과|와|로|랑|나|아|야)\((으로|이랑|이나|을|를|이|가|은|는|과|와|로|랑|나|아|야)\)");

    /// <summary>
    /// Picks the right form of each doubled Korean particle from the sound of the word before it;
    /// other texts come back unchanged.
    /// </summary>
    public static string SelectPostPosition(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('(') < 0)
        {
            return text;
        }

        return k_PostPositionRegex.Replace(text, match =>
        {
            int pairIndex = FindPostPositionPair(match.Groups[1].Value, match.Groups[2].Value);
            if (pairIndex < 0)
            {
                return match.Value;
            }

            int finalConsonant = GetFinalConsonant(text, match.Index);
            if (finalConsonant < 0)
            {
                return match.Value;
            }

            string withFinal = k_PostPositionPairs[pairIndex, 0];
            string withoutFinal = k_PostPositionPairs[pairIndex, 1];

            // "으로" becomes "로" after a vowel and also after ㄹ (final consonant index 8).
            if (withFinal == "으로")
            {
                return (finalConsonant == 0 || finalConsonant == 8) ? withoutFinal : withFinal;
            }

            return finalConsonant == 0 ? withoutFinal : withFinal;
        });
    }

    private static int FindPostPositionPair(string first, string second)
    {
        for (int i = 0; i < k_PostPositionPairs.GetLength(0); i++)
        {
            string withFinal = k_PostPositionPairs[i, 0];
            string withoutFinal = k_PostPositionPairs[i, 1];

            if ((first == withFinal && second == withoutFinal) || (first == withoutFinal && second == withFinal))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// The final consonant index (0 for none, 8 for ㄹ) of the word ending before position, skipping
    /// rich-text tags and closing quotes or brackets; digits count as read in Korean. -1 when it
    /// cannot be told.
    /// </summary>
    private static int GetFinalConsonant(string text, int position)
    {
        int index = position - 1;

        while (index >= 0)
        {
            char c = text[index];

            if (c == '>')
            {
                int tagStart = text.LastIndexOf('<', index);
                if (tagStart < 0)
                {
                    return -1;
                }
                index = tagStart - 1;
                continue;
            }

            if (c == '\'' || c == '"' || c == ')' || c == ']' || c == '’' || c == '”' || c == '」' || c == '』')
            {
                index--;
                continue;
            }

            if (c >= 0xAC00 && c <= 0xD7A3)
            {
                return (c - 0xAC00) % 28;
            }

            if (c >= '0' && c <= '9')
            {
                // 영 일 이 삼 사 오 육 칠 팔 구: ㅇ ㄹ - ㅁ - - ㄱ ㄹ ㄹ -
                switch (c)
                {
                    case '0': return 21;
                    case '1': return 8;
                    case '3': return 16;
                    case '6': return 1;
                    case '7': return 8;
                    case '8': return 8;
                    default: return 0;
                }
            }

            return -1;
        }

        return -1;
    }

    #endregion

    #region Language and country

    /// <summary>
    /// The language the game's texts are read in: the device's language until SetLanguage chooses
    /// one. A device language the game has no texts for gives English (Simplified Chinese is the
    /// game's Chinese).
    /// </summary>
    public static SystemLanguage GetLanguage()
    {
        if (!m_IsLanguageSet)
        {
            m_Language = ToGameLanguage(Application.systemLanguage);
            m_IsLanguageSet = true;
        }

        return m_Language;
    }

    public static void SetLanguage(SystemLanguage language)
    {
        m_Language = language;
        m_IsLanguageSet = true;
    }

    private static SystemLanguage ToGameLanguage(SystemLanguage language)
    {
        if (language == SystemLanguage.ChineseSimplified)
        {
            return SystemLanguage.Chinese;
        }

        if (GameData.GetGameLanguageIndex(language) == -1)
        {
            return SystemLanguage.English;
        }

        return language;
    }

    /// <summary>
    /// Two-letter ISO country code, upper case: the one the native manager found (SIM or locale),
    /// else the region of the machine's culture, else "US".
    /// </summary>
    public static string GetCountryCode()
    {
        if (NativeManager.hasIntance)
        {
            string systemCountryCode = NativeManager.Instance.systemCountryCode;
            if (!string.IsNullOrEmpty(systemCountryCode))
            {
                return systemCountryCode.ToUpperInvariant();
            }
        }

        try
        {
            string cultureName = CultureInfo.CurrentCulture.Name;
            if (!string.IsNullOrEmpty(cultureName))
            {
                string regionName = new RegionInfo(cultureName).TwoLetterISORegionName;
                if (regionName.Length == 2)
                {
                    return regionName.ToUpperInvariant();
                }
            }
        }
        catch (ArgumentException)
        {
            // A culture without a region (a neutral or invariant one) falls through to the default.
        }

        return MetaData.k_CountryCode_UnitedStates;
    }

    /// <summary>
    /// Opens the terms of service for the player's country (Japan, Korea, Taiwan and Germany have
    /// their own), at the addresses of the Etc sheet.
    /// </summary>
    public static void GotoTermsOfService()
    {
        EtcInfo etc = GameData.Instance.etc;
        OpenCountryUrl(etc.cyletixTermUrl_Japan, etc.cyletixTermUrl_Korea, etc.cyletixTermUrl_Taiwan, etc.cyletixTermUrl_German, etc.cyletixTermUrl);
    }

    /// <summary>
    /// Opens the privacy policy for the player's country, chosen like the terms of service.
    /// </summary>
    public static void GotoPrivacyPolicy()
    {
        EtcInfo etc = GameData.Instance.etc;
        OpenCountryUrl(etc.cyletixPrivacyUrl_Japan, etc.cyletixPrivacyUrl_Korea, etc.cyletixPrivacyUrl_Taiwan, etc.cyletixPrivacyUrl_German, etc.cyletixPrivacyUrl);
    }

    private static void OpenCountryUrl(string japanUrl, string koreaUrl, string taiwanUrl, string germanUrl, string defaultUrl)
    {
        string url;

        switch (GetCountryCode())
        {
            case MetaData.k_CountryCode_Japan: url = japanUrl; break;
            case MetaData.k_CountryCode_Korea: url = koreaUrl; break;
            case MetaData.k_CountryCode_Taiwan: url = taiwanUrl; break;
            case MetaData.k_CountryCode_German: url = germanUrl; break;
            default: url = defaultUrl; break;
        }

        Application.OpenURL(url);
    }

    #endregion

    #region Device and application

    /// <summary>
    /// The build's version from the BuildVersion text resource (JSON of BuildVersion's fields):
    /// "major.minor.trivial", and with isShort false the build number after it.
    /// </summary>
    public static string GetVersionInfoString(bool isShort)
    {
        if (m_BuildVersion == null)
        {
            TextAsset buildInfo = Resources.Load<TextAsset>(MetaData.k_Resources_BuildInfo);
            if (buildInfo != null)
            {
                m_BuildVersion = JsonConvert.DeserializeObject<BuildVersion>(buildInfo.text);
            }

            if (m_BuildVersion == null)
            {
                Debug.LogWarning("[Utils] No " + MetaData.k_Resources_BuildInfo + " resource; the version reads 0.0.0.");
                m_BuildVersion = new BuildVersion();
            }
        }

        string version = m_BuildVersion.majorVersion + "." + m_BuildVersion.minorVersion + "." + m_BuildVersion.trivialVersion;
        if (isShort)
        {
            return version;
        }

        return version + "." + m_BuildVersion.buildNumber;
    }

    /// <summary>
    /// A coroutine that answers whether the device has a network to reach, a frame later.
    /// </summary>
    public static IEnumerator CheckInternetConnection(Action<bool> resultCallback)
    {
        yield return null;

        resultCallback(Application.internetReachability != NetworkReachability.NotReachable);
    }

    /// <summary>
    /// Whether the disk holding the save folder has at least megaBytes free. When the free space
    /// cannot be read, saving is let go ahead.
    /// </summary>
    public static bool CheckEnoughSaveSpace(int megaBytes)
    {
        try
        {
            string savePath = Path.GetFullPath(Application.persistentDataPath);
            DriveInfo saveDrive = null;

            // The drive is the mount point holding the path that is nearest to it.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string rootPath = drive.RootDirectory.FullName;
                if (savePath.StartsWith(rootPath, StringComparison.Ordinal)
                    && (saveDrive == null || rootPath.Length > saveDrive.RootDirectory.FullName.Length))
                {
                    saveDrive = drive;
                }
            }

            if (saveDrive == null || !saveDrive.IsReady)
            {
                return true;
            }

            return saveDrive.AvailableFreeSpace >= (long)megaBytes * k_BytesPerMegaByte;
        }
        catch (Exception exception)
        {
            Debug.LogWarning("[Utils] Free space not known: " + exception.Message);
            return true;
        }
    }

    /// <summary>
    /// Whether the screen reports touch pressure (3D Touch).
    /// </summary>
    public static bool ForceTouchSupported()
    {
        return Input.touchPressureSupported;
    }

    public static void ForceQuit()
    {
        Application.Quit();
    }

    public static byte[] StringToUtf8(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    public static string Utf8ToString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    #endregion

    #region AES-128

    /// <summary>
    /// AES-128 (CBC, PKCS7) of the text's UTF-8 bytes, as Base64, for the receipt server's packet.
    /// The 16-byte key and IV are the caller's: there is no key of the game's own, so without them
    /// nothing is encrypted and null is returned.
    /// </summary>
    public static string AES128Encrypt(string plainText, byte[] key = null, byte[] iv = null)
    {
        if (!CheckAES128Key(key, iv))
        {
            return null;
        }

        using (Aes aes = CreateAES128(key, iv))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
            return Convert.ToBase64String(cipherBytes);
        }
    }

    /// <summary>
    /// The reverse of AES128Encrypt with the same key and IV; null without them.
    /// </summary>
    public static string AES128Decrypt(string cipherText, byte[] key = null, byte[] iv = null)
    {
        if (!CheckAES128Key(key, iv))
        {
            return null;
        }

        using (Aes aes = CreateAES128(key, iv))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }

    private static bool CheckAES128Key(byte[] key, byte[] iv)
    {
        if (key == null || key.Length != 16 || iv == null || iv.Length != 16)
        {
            Debug.LogError("[Utils] AES-128 needs a 16-byte key and IV from the caller; none was given.");
            return false;
        }

        return true;
    }

    private static Aes CreateAES128(byte[] key, byte[] iv)
    {
        Aes aes = Aes.Create();
        aes.KeySize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = key;
        aes.IV = iv;
        return aes;
    }

    #endregion
}
