/*
 * Handles mouse input on the formsPlot2 waveform plot: turning pointer positions into millisecond
 * times, placing marker lines, seeking and hover or drag feedback. A plot x coordinate becomes
 * milliseconds through x * samplesPerDay / rate * 1000; because samplesPerDay is 86,400 times that
 * same rate, this equals x * 86,400,000 whenever the rate is nonzero. MouseMove picks the axis
 * line under a held left button into PlottableBeingDragged and hands moves to
 * formsPlot2_MouseDragPlottable, and MouseUp clears it and re-enables plot interaction. On
 * release, each set button whose BackColor is Tomato moves its vertical line to the click, stores
 * the time in its Global array, resets the button and enables the save button.
 */
using NAudio.Wave;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data.SQLite;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TagLib;
using Color = System.Drawing.Color;
using Label = System.Windows.Forms.Label;

namespace VisualSegueEditorv2
{
    public partial class Form1 : Form
    {












        /// <summary>
        /// Runs on release of a mouse button over the plot. The status text is updated first.
        /// During playback a click without horizontal movement seeks the stream. Then every armed
        /// marker is placed at the click. Finally a still click with audio stopped moves the
        /// playhead used for playing from a chosen point.
        /// </summary>
        public void formsPlot2_MouseUp(object sender, MouseEventArgs e)
        {
            // Detect right-click
            if (e.Button == MouseButtons.Right)
            {
                // A right release returns before the drag state is cleared and interaction is
                // re-enabled, so it leaves both as they were.
                return;
            }

            int sample_rate_adj = Global.special_sample_rate[0];
            // With x in day units, the later formulas reduce to x * 86,400,000 ms; for example x =
            // 0.0005 gives 43,200 ms. If the rate is 0, samplesPerDay is 0 and 0 / 0 yields NaN,
            // which the marker branches refuse to store.
            double samplesPerDay = (double)60 * 60 * 24 * sample_rate_adj;

            // determine point where left-click-up occured
            Pixel pixel = new Pixel(e.Location.X, (float)e.Location.Y);
            var coords = formsPlot2.Plot.GetCoordinates(pixel);
            double new_position = coords.X;

            double new_position_ms = 0;

            string Answer = "";

            // Releasing the button ends any drag started in formsPlot2_MouseMove. Enable() then
            // gives pan and zoom input back to the plot.
            PlottableBeingDragged = null;
            formsPlot2.Interaction.Enable();

            new_position_ms = (new_position * samplesPerDay / Global.special_sample_rate[0]) * 1000;
            // This assignment replaces the one above, so the status label is formatted from x / 60
            // / rate * 1000. Only infinity is filtered before formatting.
            new_position_ms = ((new_position / 60 / Global.special_sample_rate[0]) * 1000);

            if (!double.IsInfinity(new_position_ms))
            {
                Answer = ConvertMillisecondsToFormatted(new_position_ms);
                toolStripStatusLabel_Cursor.Text = Answer;
            }


            if (Global.stream != null && output != null)
            {
                if (output.PlaybackState == PlaybackState.Playing)
                {
                    // playheadline movement and repositioning
                    new_position_ms = ((new_position * samplesPerDay / Global.special_sample_rate[0]) * 1000);

                    // A release at the same x as mousestartx counts as a click, so only a click
                    // seeks. SetPosition receives seconds, hence the division of the millisecond
                    // value by 1000.
                    if (mousestartx == e.X)
                    {
                        // e.Y is always 1 when dragging on the x axis - so this block should only run when clicking and not dragging
                        Global.stream.SetPosition(new_position_ms / 1000);
                        mousestartx = e.X;


                        int currentTimeMs = (int)Global.stream.CurrentTime.TotalMilliseconds;


                        // The division is integer arithmetic before the cast. For example, 16-bit
                        // stereo gives 16 / 8 * 2 = 4 bytes per frame.
                        float bytesPerFrame = (float)(Global.stream.WaveFormat.BitsPerSample / 8 * Global.stream.WaveFormat.Channels);
                        int pos;
                        // Sample index of the current play time at the wave viewer's rate. For
                        // example, 1,000 ms at 44,100 Hz gives 44,100.
                        pos = Convert.ToInt32(((double)customWaveViewer1.WaveStream.WaveFormat.SampleRate * (double)currentTimeMs) / 1000.0);
                        ScottPlot.AxisLimits axisLimits = formsPlot2.Plot.Axes.GetLimits();
                        double pos_line = (axisLimits.XRange.Max - axisLimits.XRange.Min);

                        // Plot x units covered by one pixel of the control's width.
                        double line_inc = pos_line / this.formsPlot2.Width;

                        sample_rate_adj = Global.special_sample_rate[0];
                        samplesPerDay = (double)60 * 60 * 24 * sample_rate_adj;

                        // pos / samplesPerDay turns the sample index back into plot units.
                        // Subtracting the left axis limit and dividing by units-per-pixel gives a
                        // pixel column. For example, 44,100 samples at 44,100 Hz is 1/86,400 of a
                        // day.
                        int x_pos = (int)(((pos / samplesPerDay - axisLimits.XRange.Min) - line_inc / bytesPerFrame) / line_inc);

                        // The mouse-cursor picture box is hidden and the playhead line shown
                        // before both are moved to the new spot.
                        pictureBox_ScottPlot_Mouse_Cursor.Visible = false;
                        vLine_PlayHead.IsVisible = true;
                        formsPlot2.Refresh();

                        pictureBox_ScottPlot_Mouse_Cursor.Left = x_pos;
                        vLine_PlayHead.X = new_position;
                    }
                }
            }


            // -----------

            if (buttonSetCue.BackColor == Color.Tomato)
            {
                // The Tomato colour arms this button, so this release places the cue. The text
                // first gets the status-label string, then is overwritten below when the stored
                // value is finite.
                itemText_Cue.Text = Answer;

                vLine_cue.X = new_position;

                // The time is recomputed from the line's new X with the x * 86,400,000 conversion.
                new_position_ms = ((vLine_cue.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    // The guard keeps an infinite or NaN double out of the int cast, whose result
                    // for such values is not a usable time.
                    Global.Meta_Cue_ms[0] = (int)new_position_ms;

                    itemText_Cue.Text = ConvertMillisecondsToFormatted(new_position_ms);
                }

                // set span from begin to cue
                vLineCueMinus.X1 = 0;
                // The span shades from plot x 0 to the cue line. It is made non-draggable so only
                // the cue line itself moves.
                vLineCueMinus.X2 = vLine_cue.X;

                vLineCueMinus.IsDraggable = false;
                vLineCueMinus.IsVisible = true;

                vLine_cue.IsVisible = true;

                // Disarms the button, tints the marker's label LightPink and enables the save
                // button. Every marker branch below ends with the same steps.
                buttonSetCue.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_Cue.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;
            }


            if (buttonSetOverlap.BackColor == Color.Tomato)
            {
                // The overlap marker follows the same steps as the cue, without a span.
                itemText_CueOverLap.Text = Answer;

                vLine_overlap.X = new_position;

                new_position_ms = ((vLine_overlap.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_CueOverlap_ms[0] = (int)new_position_ms;

                    itemText_CueOverLap.Text = ConvertMillisecondsToFormatted(new_position_ms);
                }

                vLine_overlap.IsVisible = true;

                buttonSetOverlap.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_CueOverLap.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;
            }


            if (buttonSetIntro.BackColor == Color.Tomato)
            {
                // Unlike the other markers, the intro text is not set from the status string
                // first. It is written only when the stored value is finite.
                vLine_intro.X = new_position;

                new_position_ms = ((vLine_intro.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_Intro_ms[0] = (int)new_position_ms;

                    itemText_Intro.Text = ConvertMillisecondsToFormatted(new_position_ms);
                }

                vLine_intro.IsVisible = true;

                buttonSetIntro.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_Intro.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;
            }


            if (buttonSetHookStart.BackColor == Color.Tomato)
            {
                // Besides storing the start, this branch keeps the hook-length line and the shaded
                // hook span consistent with it. It also resets playButton's colours.
                itemText_HookStart.Text = Answer;

                vLine_hook_start.X = new_position;

                new_position_ms = ((vLine_hook_start.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);

                vLine_hook_start.IsVisible = true;

                // As for the other markers, NaN is rejected too. Yet the text is still formatted
                // from the raw value, even when nothing was stored.
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_HookStart_ms[0] = (int)new_position_ms;
                }
                itemText_HookStart.Text = ConvertMillisecondsToFormatted(new_position_ms);
                playButton.BackColor = System.Drawing.SystemColors.ButtonFace;
                playButton.ForeColor = new Color();

                label_Name_HookStart.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;

                // If the text is nonempty, "either is zero or empty" can only hold through the
                // zero test. So the whole condition is true exactly when Global.Meta_HookLen_ms[0]
                // is 0.
                if ((((Global.Meta_HookLen_ms[0] == 0) || (itemText_HookLen.Text == "")) &&
                    (itemText_HookLen.Text != "")) || (Global.Meta_HookLen_ms[0] == 0))
                {
                    // With no length set, the hook end defaults to 10 s after the start. For
                    // example, a start of 30,000 ms gives 40,000 ms. If the start just failed the
                    // finite check, the earlier stored start is used. vLine_hook_len keeps its
                    // current X.
                    Global.Meta_HookLen_ms[0] = Global.Meta_HookStart_ms[0] + 10000;
                    itemText_HookLen.Text = ConvertMillisecondsToFormatted(Global.Meta_HookLen_ms[0]);

                    label_Name_HookLen.BackColor = System.Drawing.Color.LightPink;

                    buttonPlayHook.BackColor = System.Drawing.SystemColors.ButtonFace;
                    buttonPlayHook.ForeColor = new Color();

                    vLine_hook_len.IsVisible = true;

                    // The span starts at the click. It is hidden when the start line lies to the
                    // right of the length line, so it never shades backwards.
                    vLineHookSpan.X1 = new_position;
                    if (vLine_hook_start.X > vLine_hook_len.X)
                    {
                        vLineHookSpan.IsVisible = false;
                    }
                    else
                    {
                        vLineHookSpan.IsVisible = true;
                    }
                }
                else
                {
                    // A nonzero length exists here. The length line shows only for a positive
                    // value.
                    if (Global.Meta_HookLen_ms[0] > 0)
                    {
                        vLine_hook_len.IsVisible = true;
                    }
                    else
                    {
                        vLine_hook_len.IsVisible = false;
                    }

                    if (vLine_hook_len.IsVisible)
                    {
                        // The span is redrawn only when the new start lies left of the length
                        // line. Otherwise the span keeps its previous ends.
                        if (new_position < vLine_hook_len.X)
                        {
                            if (Global.Meta_HookLen_ms[0] > 0)
                            {
                                vLineHookSpan.IsVisible = true;
                                vLineHookSpan.X1 = new_position;
                                vLineHookSpan.X2 = vLine_hook_len.X;
                            }
                            if (vLine_hook_start.X > vLine_hook_len.X)
                            {
                                vLineHookSpan.IsVisible = false;
                            }
                        }
                    }
                }
                // vLine_hook_start was already moved to the click above. Setting it again leaves
                // it unchanged.
                vLine_hook_start.X = new_position;
                vLine_hook_start.IsVisible = true;


                buttonSetHookStart.BackColor = System.Drawing.SystemColors.ButtonFace;
            }


            if (buttonSetHookLen.BackColor == Color.Tomato)
            {
                // Computed from the click position, where the hook line moves below.
                new_position_ms = ((new_position * samplesPerDay / Global.special_sample_rate[0]) * 1000);

                // The text here comes from the x * 86,400,000 conversion, not from the status
                // label's formula.
                Answer = ConvertMillisecondsToFormatted(new_position_ms);


                // mousePos.X of -1 means no earlier position. Otherwise the wave viewer draws its
                // HookLen line at the previously recorded point, and this release becomes the
                // recorded point.
                if (mousePos.X != -1)
                {
                    CustomWaveViewer.DrawVerticalLine(mousePos.X, "HookLen");
                }

                mousePos = e.Location;


                itemText_HookLen.Text = Answer;

                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_HookLen_ms[0] = (int)new_position_ms;
                }
                buttonSetHookLen.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_HookLen.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;

                vLine_hook_len.X = new_position;
                vLine_hook_len.IsVisible = true;

                // The span is drawn only if a hook start exists, meaning a nonzero line X and
                // nonempty text. It runs from start to this click and is hidden if the start is to
                // the right.
                if ((vLine_hook_start.X != 0) && (itemText_HookStart.Text != ""))
                {
                    vLineHookSpan.IsVisible = true;

                    vLineHookSpan.X1 = vLine_hook_start.X;
                    vLineHookSpan.X2 = new_position;
                    if (vLine_hook_start.X > vLine_hook_len.X)
                    {
                        vLineHookSpan.IsVisible = false;
                    }
                }
            }




            if (buttonSetOutro.BackColor == Color.Tomato)
            {
                // new_position_ms still holds the last value computed before this branch. The text
                // is replaced below once the outro's own time is finite.
                Answer = ConvertMillisecondsToFormatted(new_position_ms);
                itemText_Outro.Text = Answer;

                vLine_outro.X = new_position;

                new_position_ms = ((vLine_outro.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_Outro_ms[0] = (int)new_position_ms;

                    itemText_Outro.Text = ConvertMillisecondsToFormatted(new_position_ms);
                }

                vLine_outro.IsVisible = true;

                buttonSetOutro.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_Outro.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;
            }


            if (buttonSetSegue.BackColor == Color.Tomato)
            {
                // The segue marker follows the same steps as the cue, without a span.
                itemText_Segue.Text = Answer;
                vLine_segue.X = new_position;

                new_position_ms = ((vLine_segue.X * samplesPerDay / Global.special_sample_rate[0]) * 1000);
                if ((!double.IsInfinity(new_position_ms)) && (!double.IsNaN(new_position_ms)))
                {
                    Global.Meta_Segue_ms[0] = (int)new_position_ms;

                    itemText_Segue.Text = ConvertMillisecondsToFormatted(new_position_ms);
                }

                vLine_segue.IsVisible = true;

                buttonSetSegue.BackColor = System.Drawing.SystemColors.ButtonFace;

                label_Name_Segue.BackColor = System.Drawing.Color.LightPink;

                button_APE_SaveData.BackColor = System.Drawing.Color.LightPink;
                button_APE_SaveData.Enabled = true;
            }

            // Each branch above resets its own button to ButtonFace before this check runs.
            bool settingMode = buttonSetCue.BackColor == Color.Tomato ||
                               buttonSetOverlap.BackColor == Color.Tomato ||
                               buttonSetIntro.BackColor == Color.Tomato ||
                               buttonSetHookStart.BackColor == Color.Tomato ||
                               buttonSetHookLen.BackColor == Color.Tomato ||
                               buttonSetOutro.BackColor == Color.Tomato ||
                               buttonSetSegue.BackColor == Color.Tomato;

            bool audioPlaying = output != null && output.PlaybackState == PlaybackState.Playing;

            // Playhead placement needs a loaded file name, a positive rate, a click without
            // horizontal movement, no drag and no active playback. The playing case is handled by
            // the seek block above.
            if (this.Audio_Filename1.Length > 0 &&
                Global.special_sample_rate[0] > 0 &&
                mousestartx == e.X &&
                PlottableBeingDragged == null &&
                !settingMode &&
                !audioPlaying)
            {
                double newPositionMs = ((new_position * samplesPerDay / Global.special_sample_rate[0]) * 1000);

                // Negative times, such as a click left of plot x 0, are not accepted as playhead
                // positions.
                if (!double.IsInfinity(newPositionMs) && !double.IsNaN(newPositionMs) && newPositionMs >= 0)
                {
                    // The stored millisecond position is what playButtonFromPlayhead, enabled
                    // below, has available to start from.
                    this.playheadPositionMs = newPositionMs;

                    if (this.vLine_PlayHead != null)
                    {
                        this.vLine_PlayHead.X = new_position;
                        this.vLine_PlayHead.IsVisible = true;
                    }

                    this.playButtonFromPlayhead.Enabled = true;

                    toolStripStatusLabel_Cursor.Text = ConvertMillisecondsToFormatted(newPositionMs);
                }
            }


            // One refresh at the end redraws all line and span changes made during this release.
            formsPlot2.Refresh();
        }

        /// <summary>
        /// Finds the axis line nearest the front within about 10 pixels of the pointer, or null if
        /// none. GetPlottables returns lines in plot order. Reverse() tests the last-added, topmost
        /// lines first, so overlapping lines resolve to the one drawn on top.
        /// </summary>
        private ScottPlot.Plottables.AxisLine GetLineUnderMouse(float x, float y)
        {
            ScottPlot.CoordinateRect rect = formsPlot2.Plot.GetCoordinateRect(x, y, 10);

            IEnumerable<ScottPlot.Plottables.AxisLine> axisLines = formsPlot2.Plot.GetPlottables<ScottPlot.Plottables.AxisLine>().Reverse();

            foreach (ScottPlot.Plottables.AxisLine axisLine in axisLines)
            {
                if (axisLine.IsUnderMouse(rect))
                {
                    return axisLine;
                }
            }
            return null;
        }


        /// <summary>
        /// While the left button is held, this starts or continues a line drag and forwards each
        /// move to formsPlot2_MouseDragPlottable. With no drag it only sets the cursor shape. In
        /// every case the status label tracks the pointer's time.
        /// </summary>
        private void formsPlot2_MouseMove(object sender, MouseEventArgs e)
        {
            var pixel = new ScottPlot.Pixel(e.Location.X, e.Location.Y);
            var coords = formsPlot2.Plot.GetCoordinates(pixel);
            double x = coords.X;

            string Answer;
            // The button name must be exactly "Left". A combination such as Left plus Right
            // formats as "Left, Right" and does not match.
            if (e.Button.ToString() == "Left")
            {
                ScottPlot.Plottables.AxisLine axisLine = GetLineUnderMouse(e.X, e.Y);
                // A drag starts only when nothing is already being dragged. Moving over another
                // line mid-drag keeps the current one.
                if (axisLine != null && PlottableBeingDragged == null)
                {
                    Console.WriteLine("Dragging a line 1b");
                    PlottableBeingDragged = axisLine;
                }
                Global.ShowDebug("MouseButtons Down 1");
                // The timer handler is called directly on each left-button move instead of waiting
                // for the next tick.
                timer1_Tick(sender, e);
            }

            // Hover feedback: no line gives the default cursor. A draggable vertical or horizontal
            // line gives a resize cursor on its axis. A non-draggable line leaves the cursor as it
            // was.
            if (PlottableBeingDragged == null)
            {
                ScottPlot.Plottables.AxisLine lineUnderMouse = GetLineUnderMouse(e.X, e.Y);
                if (lineUnderMouse != null)
                {
                    Global.ShowDebug("lineUnderMouse:" + lineUnderMouse);
                }

                if (lineUnderMouse == null)
                {
                    Cursor = Cursors.Default;
                }
                else if (lineUnderMouse.IsDraggable && lineUnderMouse is ScottPlot.Plottables.VerticalLine)
                {
                    Cursor = Cursors.SizeWE;
                }
                else if (lineUnderMouse.IsDraggable && lineUnderMouse is ScottPlot.Plottables.HorizontalLine)
                {
                    Cursor = Cursors.SizeNS;
                }
            }
            else
            {
                // The line is identified by its Text string. Each marker name tints its matching
                // label LightPink. Span names and unknown names change no label but are still
                // dragged.
                if (e.Button.ToString() == "Left")
                {
                    Global.ShowDebug("PlottableBeingDragged:" + PlottableBeingDragged.Text.ToString());
                    if (PlottableBeingDragged.Text.ToString() == "vLine_cue")
                    {
                        label_Name_Cue.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_cue is being dragged");
                    }
                    else if (PlottableBeingDragged.Text.ToString() == "vLine_overlap")
                    {
                        label_Name_CueOverLap.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_overlap is being dragged");
                    }
                    else if (PlottableBeingDragged.Text.ToString() == "vLine_intro")
                    {
                        label_Name_Intro.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_intro is being dragged");
                    }
                    else if (PlottableBeingDragged.Text.ToString() == "vLine_hook_start")
                    {
                        label_Name_HookStart.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_hook_start is being dragged");
                    }

                    else if (PlottableBeingDragged.Text.ToString() == "vLine_hook_len")
                    {
                        label_Name_HookLen.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_hook_len is being dragged");
                    }

                    else if (PlottableBeingDragged.Text.ToString() == "vLine_outro")
                    {
                        label_Name_Outro.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_outro is being dragged");
                    }

                    else if (PlottableBeingDragged.Text.ToString() == "vLine_segue")
                    {
                        label_Name_Segue.BackColor = System.Drawing.Color.LightPink;

                        Global.ShowDebug("vLine_segue is being dragged");
                    }

                    else if (PlottableBeingDragged.Text.ToString() == "vLineCueMinus")
                    {
                        Global.ShowDebug("vLineCueMinus is being dragged");
                    }

                    else if (PlottableBeingDragged.Text.ToString() == "vLineHookSpan")
                    {
                        Global.ShowDebug("vLineHookSpan is being dragged");
                    }

                    Global.ShowDebug(PlottableBeingDragged.Text.ToString());

                    // The actual move is done by formsPlot2_MouseDragPlottable, and a refresh
                    // follows so the line is redrawn on each move.
                    formsPlot2_MouseDragPlottable(sender, e);
                    formsPlot2.Refresh();
                }
            }




            // The rate is picked by bit depth: 16 and 24 share special_sample_rate_16_24, and 32
            // uses special_sample_rate[0]. Since the rate cancels, each case yields x * 86,400,000
            // ms; for example x = 0.0001 gives 8,640 ms.
            switch (Global.g_BitsPerSample)
            {
                case 16:
                    int sample_rate_adj = Global.special_sample_rate_16_24;
                    double samplesPerDay = (double)60 * 60 * 24 * sample_rate_adj;

                    x = x * samplesPerDay;

                    double wave_position = (x / Global.special_sample_rate_16_24) * 1000;
                    // Only positive times are shown. A zero rate gives NaN, which fails this
                    // comparison, so the label keeps its last text.
                    if (wave_position > 0)
                    {
                        Answer = ConvertMillisecondsToFormatted(wave_position);
                        toolStripStatusLabel_Cursor.Text = Answer;
                    }
                    break;
                case 24:
                    sample_rate_adj = Global.special_sample_rate_16_24;
                    samplesPerDay = (double)60 * 60 * 24 * sample_rate_adj;

                    x = x * samplesPerDay;

                    wave_position = (x / Global.special_sample_rate_16_24) * 1000;
                    if (wave_position > 0)
                    {
                        Answer = ConvertMillisecondsToFormatted(wave_position);
                        toolStripStatusLabel_Cursor.Text = Answer;
                    }
                    break;
                case 32:
                    sample_rate_adj = Global.special_sample_rate[0];
                    samplesPerDay = (double)60 * 60 * 24 * sample_rate_adj;

                    x = x * samplesPerDay;

                    wave_position = (x / Global.special_sample_rate[0]) * 1000;
                    // For 32-bit audio an infinite position is also excluded before formatting.
                    if ((!double.IsInfinity(wave_position)) && (wave_position > 0))
                    {
                        Answer = ConvertMillisecondsToFormatted(wave_position);
                        toolStripStatusLabel_Cursor.Text = Answer;
                    }
                    break;
                // Other bit depths leave the status label unchanged while moving.
                default:

                    break;
            }
        }

        /// <summary>
        /// Rounds to the nearest multiple of precision; for example, 0.37 with 0.25 becomes 1.48,
        /// rounded to 1, giving 0.25. Math.Round defaults to rounding halves to even, so 2.5 steps
        /// give 2. A precision of 0 gives NaN.
        /// </summary>
        private double SnapToGrid(double value, double precision)
        {
            return Math.Round(value / precision) * precision;
        }










    }
}
