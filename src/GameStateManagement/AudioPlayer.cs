/*
 * Plays the game's sound effects (content "sounds/<name>") and songs (content "music/<name>",
 * through MediaPlayer). MusicOn and SfxOn are the menus' toggles: no effect plays while SfxOn is
 * off, and no song while MusicOn is off. Audio is loaded through a content manager of its own,
 * so a song or loop keeps playing when the screen that asked for it unloads its content.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    public static class AudioPlayer
    {
        public static bool MusicOn = true;
        public static bool SfxOn = true;

        /// <summary>
        /// Audio's own content manager, made by the ScreenManager when it loads its content.
        /// </summary>
        internal static ContentManager audioContent;
        private static readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        private static Song song;
        private static string songName;
        private static SoundEffectInstance applause;

        private static SoundEffect Sound(string name)
        {
            SoundEffect sound;
            if (!sounds.TryGetValue(name, out sound))
            {
                sound = audioContent.Load<SoundEffect>("sounds/" + name);
                sounds[name] = sound;
            }
            return sound;
        }

        public static void PlaySound(string name)
        {
            PlaySound(name, 1f, 0f, 0f);
        }

        public static void PlaySound(string name, float volume, float pitch, float pan)
        {
            if (SfxOn)
                Sound(name).Play(volume, pitch, pan);
        }

        public static void PlayBossHurt()
        {
            PlaySound("BossHurt");
        }

        /// <summary>
        /// Starts or stops the looping applause of the level clear screen.
        /// </summary>
        public static void PlayCrowdApplause(bool play)
        {
            if (play && SfxOn)
            {
                if (applause == null)
                {
                    applause = Sound("CrowdApplause").CreateInstance();
                    applause.IsLooped = true;
                }
                applause.Play();
            }
            else if (applause != null)
            {
                applause.Stop();
            }
        }

        public static void LoadMusic(string name, ContentManager content)
        {
            song = audioContent.Load<Song>("music/" + name);
            songName = name;
        }

        public static void PlayMusic(bool repeat)
        {
            if (!MusicOn || song == null) return;
            MediaPlayer.IsRepeating = repeat;
            MediaPlayer.Play(song);
        }

        /// <summary>
        /// Plays the named song unless it is the one already playing.
        /// </summary>
        public static void LandPlayNewMusic(string name, bool repeat, ContentManager content)
        {
            if (name == songName && MediaPlayer.State == MediaState.Playing) return;
            LoadMusic(name, content);
            PlayMusic(repeat);
        }

        public static void SetMusicOn(bool on, ContentManager content)
        {
            MusicOn = on;
            if (on)
            {
                if (songName != null)
                    LandPlayNewMusic(songName, true, content);
            }
            else
            {
                MediaPlayer.Stop();
            }
        }

        public static void MusicOff()
        {
            SetMusicOn(false, null);
        }

        public static void StopMusic()
        {
            MediaPlayer.Stop();
        }

        public static void SetPauseVolume(bool paused)
        {
            MediaPlayer.Volume = paused ? 0.3f : 1f;
        }
    }
}
