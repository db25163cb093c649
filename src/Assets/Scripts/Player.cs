/*
 * Holds the player's profile, progress and daily boost, and persists them as keyed strings and
 * ints. Load reads from ZPlayerPrefs when the "sc" marker exists. Save writes that marker and
 * writes only to ZPlayerPrefs, so after the first Save every later Load takes that path. Before
 * then, Load falls back to plain PlayerPrefs. ZPlayerPrefs.Initialize must run before any of this,
 * which is why Awake calls it first. Each load finishes by calling SetRank, so Rank and NextRank
 * follow the loaded Score.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
    public string PlayerName;
    public string GUID;
    public string ProfileIcon;

    public Rank Rank;
    public Rank NextRank;
    public int Score;
    public int LeagueScore;
    public int Keys;

    public int DailyScore;
    public int DailyBoostLevel;

    public int DailySolvedPuzzles;
    public static int NumberOfDailyPuzzlesForBoost = 3;

    /// <summary>
    /// Each list holds boxed ints parsed from a comma-separated stored string, such as "3,7".
    /// </summary>
    public ArrayList solvedAbilitiesPuzzles;
    public ArrayList solvedofficialPuzzles;
    public ArrayList solvedFanArtPuzzles;
    public ArrayList solvedGifsPuzzles;

    /// <summary>
    /// The loaders never read League back, so this initializer value is what Awake writes to
    /// storage on every start.
    /// </summary>
    public string League = "league01";
    /// <summary>
    /// SetRank counts the leading ranks whose RequiredScore the player meets, so it expects this
    /// array in ascending order of RequiredScore.
    /// </summary>
    public Rank[] Ranks = Rank.GetAllRanks();
    /// <summary>
    /// Multipliers indexed by DailyBoostLevel, so valid levels are 0 to 5.
    /// </summary>
    public float[] DailyBoost = new float[]{1.0f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };

    private ReferenceManager _referenceManager;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();

        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

        // Load must come after Initialize because it reads ZPlayerPrefs for both the marker check
        // and the data.
        Load();

        ZPlayerPrefs.SetString("League", League);
    }

    public void Load()
    {
        // Save always writes "sc", so its presence means the data was saved through ZPlayerPrefs.
        if (ZPlayerPrefs.HasKey("sc"))
        {
            LoadEncryptedPlayerPrefs();
        }
        else
        {
            LoadUnencryptedPlayerPrefs();
        }
    }

    public void LoadEncryptedPlayerPrefs()
    {
        solvedAbilitiesPuzzles = new ArrayList();

        string solvedAbilities = ZPlayerPrefs.GetString("playerSolvedAbilities");
        // An empty stored string splits into one empty entry, which int.Parse rejects; the catch
        // then leaves the list empty. A bad entry midway keeps the entries parsed before it.
        if (ZPlayerPrefs.HasKey("playerSolvedAbilities"))
        {
            try
            {
                foreach (string x in solvedAbilities.Split(','))
                {
                    solvedAbilitiesPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedGifsPuzzles = new ArrayList();

        string solvedGifs = ZPlayerPrefs.GetString("playerSolvedGifs");
        if (ZPlayerPrefs.HasKey("playerSolvedGifs"))
        {
            try
            {
                foreach (string x in solvedGifs.Split(','))
                {
                    solvedGifsPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedofficialPuzzles = new ArrayList();

        string solvedOfficial = ZPlayerPrefs.GetString("playerSolvedofficial");
        if (ZPlayerPrefs.HasKey("playerSolvedofficial"))
        {
            try
            {
                foreach (string x in solvedOfficial.Split(','))
                {
                    solvedofficialPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedFanArtPuzzles = new ArrayList();

        string solvedFanArt = ZPlayerPrefs.GetString("playerSolvedFanArt");
        if (ZPlayerPrefs.HasKey("playerSolvedFanArt"))
        {
            try
            {
                foreach (string x in solvedFanArt.Split(','))
                {
                    solvedFanArtPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        if (ZPlayerPrefs.HasKey("playerGuid"))
        {
            GUID = ZPlayerPrefs.GetString("playerGuid");
        }
        else
        {
            // A new GUID is written at once, so it stays the same across starts even before the
            // first Save.
            GUID = Guid.NewGuid().ToString();
            ZPlayerPrefs.SetString("playerGuid", GUID);
        }

        if (ZPlayerPrefs.HasKey("playerName"))
        {
            PlayerName = ZPlayerPrefs.GetString("playerName");
        }
        else
        {
            PlayerName = "Player " + GUID;
            ZPlayerPrefs.SetString("playerName", PlayerName);
        }

        if (ZPlayerPrefs.HasKey("playerScore"))
        {
            Score = ZPlayerPrefs.GetInt("playerScore");
        }
        else
        {
            Score = 0;
        }

        if (ZPlayerPrefs.HasKey("playerLeagueScore"))
        {
            LeagueScore = ZPlayerPrefs.GetInt("playerLeagueScore");
        }
        else
        {
            LeagueScore = 0;
        }

        if (ZPlayerPrefs.HasKey("playerKeys"))
        {
            Keys = ZPlayerPrefs.GetInt("playerKeys");
        }
        else
        {
            // New players start with 30 keys on this path but 20 on the PlayerPrefs path.
            Keys = 30;
        }

        if (ZPlayerPrefs.HasKey("dailyBoostLevel"))
        {
            DailyBoostLevel = ZPlayerPrefs.GetInt("dailyBoostLevel");
        }
        else
        {
            DailyBoostLevel = 0;
        }

        // When w, the whole days since the stored day, exceeds 1, the level drops by w - 1,
        // clamped to 0..5. The stored day then moves forward by w - 1 days so the same gap is not
        // charged twice. Example: level 4 with the day stamped 3.5 days ago gives w = 3 and level
        // 2, and the stamp now lies 1.5 days back.
        if (ZPlayerPrefs.HasKey("dailyBoostDay"))
        {
            DateTime dailyBoostDay = DateTime.FromBinary(Int64.Parse(ZPlayerPrefs.GetString("dailyBoostDay")));

            if ((int)(DateTime.Now - dailyBoostDay).TotalDays > 1)
            {
                DailyBoostLevel = Mathf.Clamp(DailyBoostLevel - ((int)(DateTime.Now - dailyBoostDay).TotalDays - 1), 0, DailyBoost.Length - 1);
                ZPlayerPrefs.SetInt("dailyBoostLevel", DailyBoostLevel);
                ZPlayerPrefs.SetString("dailyBoostDay", dailyBoostDay.AddDays((int)(DateTime.Now - dailyBoostDay).TotalDays - 1).ToBinary().ToString());
            }
        }

        if (ZPlayerPrefs.HasKey("profileIcon"))
        {
            ProfileIcon = ZPlayerPrefs.GetString("profileIcon");
        }
        else
        {
            ProfileIcon = "profileIcon0";
        }

        if (ZPlayerPrefs.HasKey("dailyScore"))
        {
            // The stored format is "binaryDate;value". The value is kept only if the stamp falls
            // on today's date, otherwise it resets to 0; if the format does not match, DailyScore
            // keeps its current value.
            string[] split = ZPlayerPrefs.GetString("dailyScore").Split(';');

            if (split.Length == 2)
            {
                DateTime date = DateTime.FromBinary(Int64.Parse(split[0]));

                if (date.Date.Equals(DateTime.Now.Date))
                {
                    DailyScore = int.Parse(split[1]);
                }
                else
                {
                    DailyScore = 0;
                }
            }
        }

        // The same daily rule applies here; the PlayerPrefs path does not read this key at all.
        if (ZPlayerPrefs.HasKey("dailySolvedPuzzles"))
        {
            string[] split = ZPlayerPrefs.GetString("dailySolvedPuzzles").Split(';');

            if (split.Length == 2)
            {
                DateTime date = DateTime.FromBinary(Int64.Parse(split[0]));

                if (date.Date.Equals(DateTime.Now.Date))
                {
                    DailySolvedPuzzles = int.Parse(split[1]);
                }
                else
                {
                    DailySolvedPuzzles = 0;
                }
            }
        }

        SetRank();
    }

    /// <summary>
    /// Caps at the last index (5) and stamps today as the boost day; the raised level reaches
    /// storage only when Save runs.
    /// </summary>
    public void RaiseBoost()
    {
        DailyBoostLevel = Mathf.Min(DailyBoostLevel + 1, DailyBoost.Length - 1);
        ZPlayerPrefs.SetString("dailyBoostDay", DateTime.Now.ToBinary().ToString());
    }

    /// <summary>
    /// Example: DailyBoostLevel 2 returns 1.2.
    /// </summary>
    public float GetBoost()
    {
        return DailyBoost[DailyBoostLevel];
    }

    /// <summary>
    /// Reads older plain PlayerPrefs data. It skips league score, boost and daily solved puzzles,
    /// which keep their current values. A missing GUID or name is generated and written back to
    /// PlayerPrefs.
    /// </summary>
    public void LoadUnencryptedPlayerPrefs()
    {
        solvedAbilitiesPuzzles = new ArrayList();

        string solvedAbilities = PlayerPrefs.GetString("playerSolvedAbilities");
        if (PlayerPrefs.HasKey("playerSolvedAbilities"))
        {
            try
            {
                foreach (string x in solvedAbilities.Split(','))
                {
                    solvedAbilitiesPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedGifsPuzzles = new ArrayList();

        string solvedGifs = PlayerPrefs.GetString("playerSolvedGifs");
        if (PlayerPrefs.HasKey("playerSolvedGifs"))
        {
            try
            {
                foreach (string x in solvedGifs.Split(','))
                {
                    solvedGifsPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedofficialPuzzles = new ArrayList();

        string solvedOfficial = PlayerPrefs.GetString("playerSolvedofficial");
        if (PlayerPrefs.HasKey("playerSolvedofficial"))
        {
            try
            {
                foreach (string x in solvedOfficial.Split(','))
                {
                    solvedofficialPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        solvedFanArtPuzzles = new ArrayList();

        string solvedFanArt = PlayerPrefs.GetString("playerSolvedFanArt");
        if (PlayerPrefs.HasKey("playerSolvedFanArt"))
        {
            try
            {
                foreach (string x in solvedFanArt.Split(','))
                {
                    solvedFanArtPuzzles.Add(int.Parse(x));
                }
            }
            catch
            {
            }
        }

        if (PlayerPrefs.HasKey("playerGuid"))
        {
            GUID = PlayerPrefs.GetString("playerGuid");
        }
        else
        {
            GUID = Guid.NewGuid().ToString();
            PlayerPrefs.SetString("playerGuid", GUID);
        }

        if (PlayerPrefs.HasKey("playerName"))
        {
            PlayerName = PlayerPrefs.GetString("playerName");
        }
        else
        {
            PlayerName = "Player " + GUID;
            PlayerPrefs.SetString("playerName", PlayerName);
        }

        if (PlayerPrefs.HasKey("playerScore"))
        {
            Score = PlayerPrefs.GetInt("playerScore");
        }
        else
        {
            Score = 0;
        }

        if (PlayerPrefs.HasKey("playerKeys"))
        {
            Keys = PlayerPrefs.GetInt("playerKeys");
        }
        else
        {
            Keys = 20;
        }

        if (PlayerPrefs.HasKey("profileIcon"))
        {
            ProfileIcon = PlayerPrefs.GetString("profileIcon");
        }
        else
        {
            ProfileIcon = "profileIcon0";
        }

        if (PlayerPrefs.HasKey("dailyScore"))
        {
            string[] split = PlayerPrefs.GetString("dailyScore").Split(';');

            if (split.Length == 2)
            {
                DateTime date = DateTime.FromBinary(Int64.Parse(split[0]));

                if (date.Date.Equals(DateTime.Now.Date))
                {
                    DailyScore = int.Parse(split[1]);
                }
                else
                {
                    DailyScore = 0;
                }
            }
        }

        SetRank();
    }
    
    /// <summary>
    /// Writes every field to ZPlayerPrefs, along with the "sc" marker that routes later loads here.
    /// </summary>
    public void Save()
    {
        string solvedFanArt = string.Empty;

        for (int i = 0; i < solvedFanArtPuzzles.Count; i++)
        {
            solvedFanArt += solvedFanArtPuzzles[i].ToString() + ",";
        }

        // Drops the trailing comma: [3, 7] builds "3,7," and stores "3,7". The clamp keeps an
        // empty list as "" instead of a negative length.
        ZPlayerPrefs.SetString("playerSolvedFanArt", solvedFanArt.Substring(0, Mathf.Clamp(solvedFanArt.Length - 1, 0, solvedFanArt.Length)));

        string solvedAbilities = string.Empty;

        for (int i = 0; i < solvedAbilitiesPuzzles.Count; i++)
        {
            solvedAbilities += solvedAbilitiesPuzzles[i].ToString() + ",";
        }

        ZPlayerPrefs.SetString("playerSolvedAbilities", solvedAbilities.Substring(0, Mathf.Clamp(solvedAbilities.Length - 1, 0, solvedAbilities.Length)));

        string solvedGifs = string.Empty;

        for (int i = 0; i < solvedGifsPuzzles.Count; i++)
        {
            solvedGifs += solvedGifsPuzzles[i].ToString() + ",";
        }

        ZPlayerPrefs.SetString("playerSolvedGifs", solvedGifs.Substring(0, Mathf.Clamp(solvedGifs.Length - 1, 0, solvedGifs.Length)));

        string solvedOfficial = string.Empty;

        for (int i = 0; i < solvedofficialPuzzles.Count; i++)
        {
            solvedOfficial += solvedofficialPuzzles[i].ToString() + ",";
        }

        ZPlayerPrefs.SetString("playerSolvedofficial", solvedOfficial.Substring(0, Mathf.Clamp(solvedOfficial.Length - 1, 0, solvedOfficial.Length)));

        ZPlayerPrefs.SetString("playerGuid", GUID);
        ZPlayerPrefs.SetString("playerName", PlayerName);
        ZPlayerPrefs.SetInt("playerScore", Score);
        ZPlayerPrefs.SetInt("playerLeagueScore", LeagueScore);
        ZPlayerPrefs.SetInt("playerKeys", Keys);

        ZPlayerPrefs.SetInt("dailyBoostLevel", DailyBoostLevel);

        ZPlayerPrefs.SetString("profileIcon", ProfileIcon);

        // Daily values are stamped with the save time, so the next load on a different date resets
        // them to 0.
        string dailyScore = DateTime.Now.ToBinary().ToString() + ";" + DailyScore.ToString();
        ZPlayerPrefs.SetString("dailyScore", dailyScore);

        string dailySolvedPuzzles = DateTime.Now.ToBinary().ToString() + ";" + DailySolvedPuzzles.ToString();
        ZPlayerPrefs.SetString("dailySolvedPuzzles", dailySolvedPuzzles);

        ZPlayerPrefs.SetInt("sc", 0);
    }

    /// <summary>
    /// Example with RequiredScore 0, 100, 500 and Score 250: x stops at 2, so Rank is Ranks[1] and
    /// NextRank is Ranks[2]. At 600, x = 3 and both clamp to Ranks[2]. Below the first requirement,
    /// x = 0 and both are Ranks[0].
    /// </summary>
    public void SetRank()
    {
        int x = 0;
        while (x < Ranks.Length && Score >= Ranks[x].RequiredScore)
        {
            x++;
        }

        this.Rank = Ranks[Mathf.Clamp(x - 1, 0, Ranks.Length - 1)];
        NextRank = Ranks[Mathf.Clamp(x, 0, Ranks.Length - 1)];
    }
}
