/*
 * Shows one vertical level meter per audio channel of a player and pushes level arrays onto them.
 * SetPlayer describes the channels as streams, and SetupStreams sizes the meter array through
 * SetMeterCount and links each meter to its channel. SetMeterCount then lays the meters out and
 * resets them. UpdateValues writes values either by meter position or through a stream's channel
 * list. It also keeps the last array so OnVisibleChanged can replay it once the control is shown
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Elnenor.QuickCut.Services;
using System.Drawing;

namespace Elnenor.QuickCut.UI
{
    public class CtrlVumeters : UserControl
    {
        /// <summary>
        /// Groups one stream's channels; Channels is allocated to ChannelCount here and filled by
        /// SetupStreams.
        /// </summary>
        private class AudioStreamInfo
        {
            public int StreamNumber;
            public int StreamId;
            public int ChannelCount;
            public AudioChannelInfo[] Channels;

            public AudioStreamInfo(int streamNumber, int streamId, int channelCount) {
                StreamNumber = streamNumber;
                StreamId = streamId;
                ChannelCount = channelCount;
                Channels = new AudioChannelInfo[channelCount];
            }
        }

        /// <summary>
        /// Ties a channel index to the meter that shows it; SetupStreams also stores it in that
        /// meter's Tag.
        /// </summary>
        private class AudioChannelInfo
        {
            public int StreamId;
            public int ChannelIndex;
            public ObmenoVumeter Meter;
            public AudioChannelInfo(int streamId, int channelIndex, ObmenoVumeter meter) {
                StreamId = streamId;
                ChannelIndex = channelIndex;
                Meter = meter;
            }
        }

        #region DISPOSE

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Starts as an empty array in the constructor, so OnResize and SetMeterCount never see
        /// null here.
        /// </summary>
        private ObmenoVumeter[] meters;
        private int[] lastValues;
        /// <summary>
        /// Stays null until SetupStreams runs; a stream-id update before then fails inside
        /// UpdateValues' try block.
        /// </summary>
        private AudioStreamInfo[] streams;


        /// <summary>
        /// The meters field is set before InitializeComponent so any resize raised while the
        /// designer sets Size finds zero meters.
        /// </summary>
        public CtrlVumeters() {
            meters = new ObmenoVumeter[0];
            InitializeComponent();
        }

        /// <summary>
        /// Null clears every meter; otherwise one stream is built with number 1, id 0 and the
        /// player's channel count.
        /// </summary>
        internal void SetPlayer(IPlayerService playerService) {
            if (playerService == null) {
                SetupStreams(new AudioStreamInfo[0]);
                return;
            }

            AudioStreamInfo[] streamInfos = new AudioStreamInfo[1];
             streamInfos[0] = new AudioStreamInfo(1, 0, playerService.AudioChannelCount);

            SetupStreams(streamInfos);
        }
        private void SetupStreams(AudioStreamInfo[] streamInfos) {
            streams = streamInfos;

            int totalChannels = 0;
            for (int i = 0; i < streamInfos.Length; i++) {
                totalChannels += streamInfos[i].ChannelCount;
            }
            // Meters are resized before the loop below indexes them, so meterIndex never passes
            // meters.Length.
            SetMeterCount(totalChannels);

            int meterIndex = 0;
            for (int s = 0; s < streamInfos.Length; s++) {
                AudioStreamInfo stream = streamInfos[s];
                for (int c = 0; c < stream.ChannelCount; c++) {
                    ObmenoVumeter meter = meters[meterIndex];
                    AudioChannelInfo channel = new AudioChannelInfo(stream.StreamId, c, meter);
                    meter.Tag = channel;
                    meter.StreamName = stream.StreamNumber.ToString();
                    stream.Channels[c] = channel;

                    // Stereo gets L/R labels, while any other count gets 1-based numbers, e.g. six
                    // channels show 1 to 6.
                    if (stream.ChannelCount == 2) {
                        meter.NameText = c == 0 ? "L" : "R";
                    } else {
                        meter.NameText = (c + 1).ToString();
                    }

                    meterIndex++;
                }
            }
        }

        private void SetMeterCount(int count) {
            // A negative count is treated as zero, which removes every meter.
            if (count < 0) count = 0;
            if (meters.Length != count) {
                this.SuspendLayout();

                if (meters.Length > 0) {
                    List<ObmenoVumeter> meterList = new List<ObmenoVumeter>(meters);
                    if (meterList.Count > count) {
                        // Shrinking takes meters from the front of the list, so the meters that
                        // survive are the last ones in the array.
                        while (meterList.Count > count) {
                            ObmenoVumeter meter = meterList[0];
                            meterList.Remove(meter);
                            RemoveMeter(meter);
                        }
                    } else if (meterList.Count < count) {
                        while (meterList.Count < count) {
                            meterList.Add(CreateMeter());
                        }
                    }
                    meters = meterList.ToArray();
                } else {
                    meters = new ObmenoVumeter[count];
                    for (int i = 0; i < count; i++) {
                        meters[i] = CreateMeter();
                    }
                }

                LayoutMeters();
                this.ResumeLayout();
            }

            // Runs even when the count is unchanged, so every new setup starts all meters from the
            // reset level.
            ResetValues();
        }

        private ObmenoVumeter CreateMeter() {
            ObmenoVumeter meter = new ObmenoVumeter();
            meter.Height = 125;
            return meter;
        }
        private void RemoveMeter(ObmenoVumeter meter) {
            if (this.Controls.Contains(meter))
                this.Controls.Remove(meter);
            meter.Dispose();
        }

        private void LayoutMeters() {
            // All meters are re-added in array order, so meters removed earlier drop out of the
            // control.
            this.Controls.Clear();

            int bottom = this.Height + 3;
            for (int i = 0; i < meters.Length; i++) {
                ObmenoVumeter meter = meters[i];

                // Meters sit in two columns and rows stack upward from the bottom edge; one meter
                // alone is centred horizontally.
                Point location = new Point((i % 2) * (meter.Width + 3), 0);
                if (meters.Length == 1) {
                    location.X = (this.Width - meter.Width) / 2;
                }

                // With Height 252 and meter height 125, bottom starts at 255, so row 0 gets Y 125
                // and row 1 gets Y -5.
                location.Y = bottom - meter.Height - 5;

                // Only the second meter of a pair moves bottom up, so each pair shares a row.
                if (i % 2 == 1) {
                    bottom -= meter.Height + 5;
                }

                meter.Location = location;

                this.Controls.Add(meter);
            }
        }
        /// <summary>
        /// Clamping keeps value inside the meter's Minimum..Maximum range.
        /// </summary>
        private void SetMeterValue(ObmenoVumeter meter, int value) {
            if (value > meter.Maximum) value = meter.Maximum;
            if (value < meter.Minimum) value = meter.Minimum;
            meter.Value = value;
        }

        public void UpdateValues(int streamID, int[] vals) {
            // Stored before the checks, even when hidden or null, so OnVisibleChanged replays the
            // latest call.
            lastValues = vals;

            if (vals != null && vals.Length > 0) {
                if (this.Visible) {
                    // Stream id -1 maps values to meters by position, and extra values past the
                    // last meter are ignored.
                    if (streamID == -1) {
                        for (int i = 0; i < vals.Length; i++) {
                            if (i == meters.Length) break;
                            SetMeterValue(meters[i], vals[i]);
                        }
                    } else {
                        // Any exception in the stream lookup ends the update silently, and meters
                        // already set keep their new values.
                        try {
                            for (int s = 0; s < streams.Length; s++) {
                                AudioStreamInfo stream = streams[s];
                                if (stream.StreamId == streamID) {
                                    for (int c = 0; c < vals.Length; c++) {
                                        SetMeterValue(stream.Channels[c].Meter, vals[c]);
                                    }
                                    break;
                                }
                            }
                        } catch (Exception) {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every meter gets -54, clamped by SetMeterValue, and the array also becomes lastValues.
        /// </summary>
        public void ResetValues() {
            int[] values = new int[meters.Length];
            for (int i = 0; i < values.Length; i++) {
                values[i] = -54;
            }

            UpdateValues(-1, values);
        }
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            // Layout is skipped while there are no meters.
            if (meters.Length > 0) {
                this.SuspendLayout();
                LayoutMeters();
                this.ResumeLayout();
            }
        }
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            if (this.Visible) {
                // A null lastValues makes this call do nothing.
                UpdateValues(-1, lastValues);
            }
        }

        #region DESIGNER STUFF

        private System.ComponentModel.IContainer components;

        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtrlVumeters";
            this.Size = new System.Drawing.Size(77, 252);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
