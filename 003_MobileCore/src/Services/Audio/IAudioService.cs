/*
 * Playback control for a StreamingAudioFile; Seek takes milliseconds as a double, and GetStatus
 * returns nothing.
 */
using Mobile.Core.Services.Audio;
using Mobile.Core.Services.Media;

namespace Mobile.Core.Services.Audio
{
    public interface IAudioService
    {
        void Play(StreamingAudioFile file);
        void Pause();
        void Stop();

        void Seek(double milliseconds);

        void GetStatus();
    }
}
