/*
 * The player's dublon balance, read from and written to the player's JSON data.
 */
using Acme.Interfaces;
using Survival.Controllers;

namespace Dublons
{
    public class PlayerDublons : ICurrencyAmount
    {
        private readonly PlayerManager _player;

        public PlayerDublons(PlayerManager player)
        {
            _player = player;
        }

        /// <summary>
        /// Reads 0 when there is no player data.
        /// </summary>
        public int Currency => _player.GetPlayerJson()?.Dublon ?? 0;

        public void Give(int amount) => Change(amount);

        /// <summary>
        /// Taking is adding a negated amount, so Take(5) adds -5.
        /// </summary>
        public void Take(int amount) => Change(-amount);

        private void Change(int amount)
        {
            var player = _player.GetPlayerJson();
            if (player == null)
            {
                // Without player data, a change is dropped and nothing is saved.
                return;
            }

            player.Dublon += amount;
            // Every change is saved at once.
            _player.SaveData();
        }
    }
}
