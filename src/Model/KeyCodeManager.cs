/*
 * Stores a trial key code stamped with today's date in the program's registry key, unless some key
 * code is already there.
 */
using System;
using Microsoft.Win32;

namespace Model
{
    public static class KeyCodeManager
    {
        public static void CreateTrialKeycodeIfDoesntExist()
        {
            if (Registry.GetValue(Settings.Key, "KeyCode", null) == null)
            {
                Registry.SetValue(Settings.Key, "KeyCode", "TRIAL-" + DateTime.Today.ToString("yyyy-MM-dd"));
            }
        }
    }
}
