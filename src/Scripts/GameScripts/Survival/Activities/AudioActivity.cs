/*
 * Base for activities with sound: it looks up the named thing's clip groups in ArmsData, one per
 * audio state, and each Play method picks a random clip from its group. Lookups rerun only when
 * the thing name changes, and an unknown name clears all four groups. A Play call does nothing
 * while the clip it last chose for that state is still playing, so repeated triggers do not
 * restart it.
 */
using System.Linq;
using Other;
using Survival.Models;
using UnityEngine;

namespace Survival.Activities
{
    public class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;
        private ToolsAudio _toolsInAudio;
        private ToolsAudio _toolsActionAudio;
        private ToolsAudio _toolsOutAudio;
        private ToolsAudio _toolsAttack;
        private string _thingName;
        private AudioClip _clipInAudioClip;
        private AudioClip _clipActionAudioClip;
        private AudioClip _clipOutAudioClip;
        private AudioClip _clipAttack;

        public AudioActivity(ArmsData armsData, AudioPlayer audioPlayer)
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }

        /// <summary>
        /// The first entry with a matching Name is used, and within it the first clip group of each
        /// state; a state without a group is set to null so its Play method stays silent.
        /// </summary>
        protected void UpdateAudioData(string thingName)
        {
           
            if(_thingName != thingName)
            {
                _thingName = thingName;

                var findArmsList = _armsData.List.Where(arm => arm.Name == _thingName);
           
                if (findArmsList.Count() > 0)
                {
                    var tools = findArmsList.First();
                    var toolsInAudio = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.InAction);
                    if (toolsInAudio.Count() > 0)
                    {
                        _toolsInAudio = toolsInAudio.FirstOrDefault();
                    }
                    else
                    {
                        _toolsInAudio = null;
                    }

                    var toolsActionAudio = tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.Action);
                    if (toolsActionAudio.Count() > 0)
                    {
                        _toolsActionAudio = toolsActionAudio.FirstOrDefault();
                    }
                    else
                    {
                        _toolsActionAudio = null;
                    }

                    var toolsOutAudio =
                        tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.DoneOutAction);
                    if (toolsOutAudio.Count() > 0)
                    {
                        _toolsOutAudio = toolsOutAudio.FirstOrDefault();
                    }
                    else
                    {
                        _toolsOutAudio = null;
                    }

                    var toolsActAudio =
                        tools.Clips.Where(clips => clips.AudioState == ToolsAudioState.Attack);
                    if (toolsActAudio.Count() > 0)
                    {
                        _toolsAttack = toolsActAudio.FirstOrDefault();
                    }
                    else
                    {
                        _toolsAttack = null;
                    }
                }
                else
                {
                    CleanAudio();
                }
            }
        }
        
        /// <summary>
        /// The last chosen clips are kept, so the repeat guard still compares against them after
        /// the thing changes.
        /// </summary>
        private void CleanAudio()
        {
            _toolsInAudio = null;
            _toolsActionAudio = null;
            _toolsOutAudio = null;
            _toolsAttack = null;
        }

        /// <summary>
        /// The guard compares the player's current clip name and play state with the last in-use
        /// clip; a new random clip is chosen only when that one is not playing.
        /// </summary>
        protected void PlayRandomInAudio()
        {
            if (_clipInAudioClip != null)
            {
                if (_audioPlayer.ClipName == _clipInAudioClip.name && _audioPlayer.IsPlay)
                {
                    return;
                }
            }

            if (_toolsInAudio != null)
            {
                // Random.Range with ints excludes the upper bound, so the index stays within
                // Clips; with three clips it is 0, 1 or 2.
                _clipInAudioClip = _toolsInAudio.Clips[Random.Range(0, _toolsInAudio.Clips.Length)];
                _audioPlayer.Play(_clipInAudioClip);
            }
        }

        /// <summary>
        /// Mirrors PlayRandomInAudio for the Action clip group, keeping its own last-clip guard.
        /// </summary>
        protected void PlayRandomActionAudio()
        {
            if (_clipActionAudioClip != null)
            {
                if (_audioPlayer.ClipName == _clipActionAudioClip.name && _audioPlayer.IsPlay)
                {
                    return;
                }
            }

            if (_toolsActionAudio != null)
            {
                _clipActionAudioClip = _toolsActionAudio.Clips[Random.Range(0, _toolsActionAudio.Clips.Length)];
                _audioPlayer.Play(_clipActionAudioClip);
            }
        }

        /// <summary>
        /// The Out and Attack variants follow the same pattern with separate last-clip fields, so
        /// each state's guard is independent of the others.
        /// </summary>
        protected void PlayRandomOutAudio()
        {
            if (_clipOutAudioClip != null)
            {
                if (_audioPlayer.ClipName == _clipOutAudioClip.name && _audioPlayer.IsPlay)
                {
                    return;
                }
            }

            if (_toolsOutAudio != null)
            {
                _clipOutAudioClip = _toolsOutAudio.Clips[Random.Range(0, _toolsOutAudio.Clips.Length)];
                _audioPlayer.Play(_clipOutAudioClip);
            }
        }

        protected void PlayRandomAttack()
        {
            if (_clipAttack != null)
            {
                if (_audioPlayer.ClipName == _clipAttack.name && _audioPlayer.IsPlay)
                {
                    return;
                }
            }

            if (_toolsAttack != null)
            {
                _clipAttack = _toolsAttack.Clips[Random.Range(0, _toolsAttack.Clips.Length)];
                _audioPlayer.Play(_clipAttack);
            }
        }
    }
}
