/*
 * Computes a shared badge value for the shop in the static ScoreMarked field. It holds the number
 * of mail messages when there are any, 0 when a superbox quest is active and the free rubric has
 * not been clicked, and -1 otherwise. These three cases match the ranges RedMarkerShop.Show
 * handles: a count, an exclamation mark, or hidden.
 */
using DefaultNamespace.ModernShop.Mail;
using Quests;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class RedMarkerForModernShopManager : Spreadsheets.Stepables.IStepable
    {
        private readonly MailManager _mailManager;
        private float _pauseTime;

        public static int ScoreMarked = 0;
        public static bool FreeRubricClicked = false;

        public RedMarkerForModernShopManager(MailManager mailManager)
        {
            _mailManager = mailManager;
            _pauseTime = Time.realtimeSinceStartup;
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            if (Time.realtimeSinceStartup + 1f >= _pauseTime)
            {
                _pauseTime = Time.realtimeSinceStartup;
                ScoreRedMark();
            }
        }

        private void ScoreRedMark()
        {
            var mailMarker = _mailManager.CountMessages();
            if (mailMarker > 0)
            {
                ScoreMarked = mailMarker;
                return;
            }

            if (QuestManager.IsNowSuperboxQuestActive != null && !FreeRubricClicked)
            {
                ScoreMarked = 0;
                return;
            }

            ScoreMarked = -1;
        }
    }
}
