/*
 * Opens the platform's achievements screen through Unity's Social API.
 */
using UnityEngine;

namespace peldador.MedievalToyWars.GamingSocialNetwork
{
    public static class SocialNetwork
    {
        public static void ShowAchievementsDialog()
        {
            Social.ShowAchievementsUI();
        }
    }
}
