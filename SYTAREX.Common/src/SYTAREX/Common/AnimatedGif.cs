/*
 * A MediaElement that plays a file from an "images" folder beside the executing assembly and loops
 * it by restarting whenever playback ends. Setting Image resolves the full path, then on the
 * dispatcher thread sets Source, applies an opacity mask brushed from the same file, and starts
 * playback. An empty or whitespace value stops playback and clears the path, and that also ends
 * the looping.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;

namespace SYTAREX.Common {
    public class AnimatedGif : MediaElement {
        private string image;
        private string imageFullPath = string.Empty;
        private static string basePath;

        static AnimatedGif() {
            // Resolved once for all instances.
            basePath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
        }


        public AnimatedGif() {
            // Manual mode means playback runs only through Play and Stop calls such as PlayGif.
            this.LoadedBehavior = MediaState.Manual;
            this.MediaEnded += AnimatedGif_MediaEnded;
        }


        public void PlayGif() {
            // Moving the position near the start before Play makes every call restart the clip.
            this.Position = TimeSpan.FromMilliseconds( 1 );
            this.Play();
        }

        public string Image {
            get {
                return this.image;
            }
            set {
                // Assigning the current value again does nothing.
                if( this.image != value ) {
                    this.image = value;

                    if( this.Dispatcher == null ) {
                        // With no dispatcher the name is kept but nothing is loaded.
                        return;
                    }
                    try {
                        this.Dispatcher.Invoke( new Action( ( ) => {
                            if( string.IsNullOrWhiteSpace( value ) ) {
                                this.imageFullPath = string.Empty;

                                this.Stop();

                                return;
                            }

                            // For example "spinner.gif" resolves to the assembly folder +
                            // images\spinner.gif.
                            this.imageFullPath = Path.Combine( basePath , Path.Combine( "images", this.image ) );
                            Uri uri = new Uri( this.imageFullPath );
                            this.Source = uri;
                            ImageSource source = new BitmapImage( new Uri( Path.Combine( new string[] { this.imageFullPath } ) ) );
                            ImageBrush myBrush = new ImageBrush( source );
                            this.OpacityMask = myBrush;

                            this.PlayGif();
                        } ) );
                    } catch {
                        // do nothing
                    }
                }
            }
        }

        
        // restart the media when ended as media has no looping functionality
        private void AnimatedGif_MediaEnded( object sender, RoutedEventArgs e ) {
            // A hidden element stops looping; it restarts only when Image changes or PlayGif is
            // called.
            if( this.IsVisible == false ) {
                return;
            }

            // The path check also stops looping after Image was cleared, since the path is then
            // empty.
            if( File.Exists( this.imageFullPath ) == false ) {
                return;
            }

            this.PlayGif();
        }
    }
}
