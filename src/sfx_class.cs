/*
 * Plays one sound effect through a ring of five instances so repeats can overlap. Callers cue it
 * any number of times, and play starts at most one instance per cue, then clears the cue.
 */
using Microsoft.Xna.Framework.Audio;

namespace crosstown
{
    public class sfx_class
    {
        const int INSTANCES_PER_SOUND = 5;

        SoundEffectInstance[] sound = new SoundEffectInstance[INSTANCES_PER_SOUND];
        bool cued;
        int cur_instance;

        public sfx_class(SoundEffect s)
        {
            for (int i = 0; i < INSTANCES_PER_SOUND; i++)
            {
                sound[i] = s.CreateInstance();
                sound[i].Pause();
            }

            cur_instance = 0;
            cued = false;
        }


        public void cue()
        {
            cued = true;
        }

        public void play()
        {
            if (cued == false) return;

            sound[cur_instance].Resume();
            // The index wraps after the fifth instance, so a sixth play reuses the first instance.
            cur_instance++;
            cur_instance %= INSTANCES_PER_SOUND;

            cued = false;
        }

        public void force_play()
        {
            cue();
            play();
        }

        public void stop()
        {
            for (int i = 0; i < INSTANCES_PER_SOUND; i++)
                sound[i].Stop();

            // Stopping also drops any pending cue, so a later play does nothing until cue is
            // called again.
            cued = false;
        }
    }
}
