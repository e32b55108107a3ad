// Stand-in for Simple IAP System's database (stubs/SIS): funds, player data and purchases as JSON in PlayerPrefs.
using System;
using SimpleJSON;
using UnityEngine;

namespace SIS
{
    public class DBManager : MonoBehaviour
    {
        private const string PrefsKey = "data";
        private const string CurrencyKey = "Currency";
        private const string PlayerKey = "Player";
        private const string ContentKey = "Content";

        private static JSONClass data;

        // Loaded lazily from PlayerPrefs; new data records every free catalog item as purchased.
        private static JSONClass Data
        {
            get
            {
                if (ReferenceEquals(data, null))
                {
                    data = JSON.Parse(PlayerPrefs.GetString(PrefsKey, null)) as JSONClass;
                    bool isNew = ReferenceEquals(data, null);
                    if (isNew)
                        data = new JSONClass();
                    Section(CurrencyKey);
                    Section(PlayerKey);
                    Section(ContentKey);
                    if (isNew)
                    {
                        foreach (IAPGroup group in IAPManager.GetIAPs())
                        {
                            if (group == null || group.items == null)
                                continue;
                            foreach (IAPObject item in group.items)
                            {
                                if (item != null && item.free)
                                    Section(ContentKey)[item.id] = new JSONData(true);
                            }
                        }
                        Write();
                    }
                }
                return data;
            }
        }

        private static JSONClass Section(string name)
        {
            JSONClass section = data[name] as JSONClass;
            if (ReferenceEquals(section, null))
            {
                section = new JSONClass();
                data[name] = section;
            }
            return section;
        }

        private static void Write()
        {
            PlayerPrefs.SetString(PrefsKey, Data.ToString());
        }

        public static int GetFunds(string currency)
        {
            return Data[CurrencyKey][currency].AsInt;
        }

        public static void IncreaseFunds(string currency, int amount)
        {
            int funds = GetFunds(currency) + amount;
            Section(CurrencyKey)[currency] = new JSONData(funds);
            Write();
        }

        public static JSONNode GetPlayerData(string key)
        {
            return Data[PlayerKey][key];
        }

        public static void SetPlayerData(string key, JSONNode value)
        {
            JSONClass player = (JSONClass)Data[PlayerKey];
            player[key] = value;
            Write();
        }

        public static bool isPurchased(string id)
        {
            return Data[ContentKey][id].AsBool;
        }

        public static void SetToPurchased(string id)
        {
            JSONClass content = (JSONClass)Data[ContentKey];
            content[id] = new JSONData(true);
            Write();
        }

        public static void Save()
        {
            Write();
            PlayerPrefs.Save();
        }

        internal static void ResetState()
        {
            data = null;
        }
    }
}
