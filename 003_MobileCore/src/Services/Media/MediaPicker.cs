/*
 * Defines a disposable media file wrapper, event argument types that carry either a picked file or
 * an error, and an exception for a missing media path. A MediaFile holds a path, a delegate that
 * opens its stream, and an optional callback that runs on disposal. Its Path, Source and Exif
 * accessors all throw ObjectDisposedException once the file has been disposed.
 */
using System;
using System.IO;
using ExifLib;
using Xamarin.Forms;

namespace Mobile.Core.Services.Media
{
    public class MediaPickerArgs : EventArgs
    {
        public MediaPickerArgs(MediaFile mf)
        {
            this.MediaFile = mf;
        }
        public MediaFile MediaFile
        {
            get;
            private set;
        }
    }

    public class MediaPickerErrorArgs : EventArgs
    {
        public MediaPickerErrorArgs(Exception ex)
        {
            Error = ex;
        }

        public Exception Error { get; private set; }
    }
    /// <summary>
    /// Represents a platform independent media file.
    /// </summary>
    public sealed class MediaFile : IDisposable
    {
        /// <summary>
        /// Receives true when disposed through Dispose() and false when disposed from the
        /// finalizer.
        /// </summary>
        readonly Action<bool> _dispose;
        readonly string        _path;
        /// <summary>
        /// Invoked on every read of Source, so each read opens a new stream through the caller's
        /// delegate.
        /// </summary>
        readonly Func<Stream>  _streamGetter;
        bool                   _isDisposed;


        public MediaFile(string path, Func<Stream> streamGetter, Action<bool> dispose = null)
        {
            _dispose      = dispose;
            _streamGetter = streamGetter;
            _path         = path;
        }

        /// <summary>
        /// Runs only if Dispose() was never called, because Dispose() suppresses finalization.
        /// </summary>
        ~MediaFile()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the underlying file path
        /// 
        /// </summary>
        public string Path
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(null);

                return _path;
            }
        }
        public Stream Source
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(null);

                // No stream is cached here, so each access returns whatever the delegate produces,
                // and the caller owns it.
                return _streamGetter();
            }
        }


        public JpegInfo Exif
        {
            get
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(null);

                // Parses JPEG metadata from a stream obtained through Source, and then evaluates
                // Source again for the seek.
                var jpeg = ExifReader.ReadJpeg(Source);
                Source.Seek(0, SeekOrigin.Begin);
                return jpeg;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped after an explicit Dispose, so the callback is never invoked
            // a second time with false.
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // Repeated calls are no-ops, so the callback runs at most once.
            if (_isDisposed)
                return;

            // The flag is set before the callback runs, so the accessors throw even if the
            // callback fails.
            _isDisposed = true;

            if (_dispose != null)
            {
                _dispose(disposing);
            }
        }
    }

    public class MediaFileNotFoundException : Exception
    {
        /// <summary>
        /// The message embeds the path, and Path keeps it for handlers that need the raw value.
        /// </summary>
        public MediaFileNotFoundException(string path)
            : base($"Unable to locate media file at {path}")
        {
            this.Path = path;
        }

        public MediaFileNotFoundException(string path, Exception innerException)
            : base($"Unable to locate media file at {path}", innerException)
        {
            this.Path = path;
        }

        public string Path { get; private set; }
    }
}
