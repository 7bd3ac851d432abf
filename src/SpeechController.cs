/*
 * Speaks text through a COM voice that is created on first use, and records which caller started
 * the current speech so that only that caller can stop it through Stop, while StopAll silences any
 * speaker. Speak always stops earlier speech first, and returns false when the voice cannot be
 * created or a call throws.
 */
using System;

namespace RenneRen
{
    internal static class SpeechController
    {
        /// <summary>
        /// Created by the first Speak and reused afterwards; declared dynamic so its members are
        /// resolved at run time.
        /// </summary>
        private static dynamic? voice;
        /// <summary>
        /// Caller of the latest Speak, compared by reference in Stop.
        /// </summary>
        private static object? owner;

        public static bool Speak(object requester, string text)
        {
            StopAll();

            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank text counts as success, after earlier speech has been stopped.
                return true;
            }

            try
            {
                if (voice is null)
                {
                    Type? type = Type.GetTypeFromProgID("SAPI.SpVoice");
                    if (type is null)
                    {
                        return false;
                    }

                    voice = Activator.CreateInstance(type);
                    if (voice is null)
                    {
                        return false;
                    }

                    voice.Rate = -1;
                }

                owner = requester;
                voice.Volume = 100;
                voice.Speak(text, 3);
                return true;
            }
            catch
            {
                // Cleared so that a failed requester cannot match in Stop.
                owner = null;
                return false;
            }
        }

        public static void Stop(object requester)
        {
            if (owner == requester)
            {
                StopAll();
            }
        }

        public static void StopAll()
        {
            owner = null;
            try
            {
                if (voice is not null)
                {
                    // Muting and speaking an empty string silences the voice, and Speak sets the
                    // volume back to 100 before each new text.
                    voice.Volume = 0;
                    voice.Speak("", 3);
                }
            }
            catch
            {
            }
        }
    }
}
