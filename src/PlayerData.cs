/*
 * Holds the player's name, credits, progress and sound flag in one shared object and saves them to
 * PlayerPrefs under keys built from a common prefix. The nested record does the work, and the
 * static methods forward to the single Instance created when the type is first used. Setters
 * change memory only, so nothing is stored until SaveToPrefs runs.
 */
using System;
using UnityEngine;

internal class PlayerData
{

    public class cPlayerData
    {
        public string m_strPlayerName;
        public int m_nCredits;
        public int m_nProgress;
        public int m_bEnableSound;

        /// <summary>
        /// The bare prefix is also a marker key set to 1 on save; loading and clearing check it to
        /// decide whether the suffixed keys are there.
        /// </summary>
        string m_strDataPrefs = "MaskedShooters";
        
        //////////////////////////////////////////////////////////////////////////
        public cPlayerData()
        {
            Init();
        }
        
        //////////////////////////////////////////////////////////////////////////
        public void Init()
        {
            m_strPlayerName = String.Empty;
            m_nCredits = 0;
            m_nProgress = 0;
            m_bEnableSound = 1;
        }

        //////////////////////////////////////////////////////////////////////////
        public void SaveToPrefs()
        {
            ClearPrefs();

            PlayerPrefs.SetInt(m_strDataPrefs, 1); // its a OnOff so save only value "1"
            PlayerPrefs.SetString(m_strDataPrefs + "$PlayerName", m_strPlayerName);
            PlayerPrefs.SetInt(m_strDataPrefs + "$credits", m_nCredits);
            PlayerPrefs.SetInt(m_strDataPrefs + "$progress", m_nProgress);
            PlayerPrefs.SetInt(m_strDataPrefs + "$sound", m_bEnableSound);
        }

        //////////////////////////////////////////////////////////////////////////
        public void LoadFromPrefs()
        {
            // Without the marker the fields keep their current values, so a first run keeps the
            // Init defaults: an empty name, zero credits and progress, and sound on.
            if (PlayerPrefs.HasKey(m_strDataPrefs))
            {
                m_strPlayerName = PlayerPrefs.GetString(m_strDataPrefs + "$PlayerName");
                m_nCredits = PlayerPrefs.GetInt(m_strDataPrefs + "$credits");
                m_nProgress = PlayerPrefs.GetInt(m_strDataPrefs + "$progress");
                m_bEnableSound = PlayerPrefs.GetInt(m_strDataPrefs + "$sound");
            }
        }

        //////////////////////////////////////////////////////////////////////////
        public void ClearPrefs()
        {
            // Without the marker nothing is deleted, even if suffixed keys exist.
            if (PlayerPrefs.HasKey(m_strDataPrefs))
            {
                PlayerPrefs.DeleteKey(m_strDataPrefs);
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$PlayerName");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$credits");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$progress");
                PlayerPrefs.DeleteKey(m_strDataPrefs + "$sound");
            }
        }
    }
    
    public static cPlayerData Instance = new cPlayerData();

	public static void SaveToPrefs()
	{
		Instance.SaveToPrefs();
	}

	public static void LoadFromPrefs()
	{
		Instance.LoadFromPrefs();
	}

	public static void ClearPrefs()
	{
        Instance.ClearPrefs();
        // Unlike the instance method, this also resets memory, so the defaults apply at once.
        Instance.Init();
	}

	public static String GetPlayerName()
	{
		return Instance.m_strPlayerName;
	}

	public static void SetPlayerName(String name)
	{
		Instance.m_strPlayerName = name;
	}

	public static void EnableSound(Boolean enable)
	{
		Instance.m_bEnableSound = (enable ? 1 : 0);
	}

    public static Boolean IsSoundEnabled()
    {
        // Any value above zero counts as on; EnableSound itself stores only 1 or 0.
        return (Instance.m_bEnableSound > 0);
    }

	public static int GetProgress()
	{
		return Instance.m_nProgress;
	}

	public static void SetProgress(int progress)
	{
		Instance.m_nProgress = progress;
	}

	public static void AddProgress(int progress)
	{
		// No bounds are applied, so a negative argument lowers progress.
		Instance.m_nProgress += progress;
	}

}
