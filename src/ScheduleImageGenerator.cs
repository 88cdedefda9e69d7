/*
 * Draws a 7-day by 24-hour on/off schedule as a 50×14 bitmap in which each cell is a 2×2 pixel
 * block: two pixel rows per day, two pixel columns per hour, plus a 2-pixel marker column on the
 * left.
 */
using System;
using System.Drawing;

public class ScheduleImageGenerator
{
    public Bitmap GenerateScheduleImage(bool[,] schedule)
    {
        // Any other shape throws before a bitmap is created.
        if (schedule.GetLength(0) != 7 || schedule.GetLength(1) != 24)
        {
            throw new ArgumentException("Schedule must be a 7x24 array.");
        }

        int width = 50; // 24 hours * 2 pixels + 2 pixels for side indicators
        int height = 14; // 7 days * 2 pixels
        Bitmap bitmap = new Bitmap(width, height);

        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);

            for (int day = 0; day < 7; day++)
            {
                // Draw side indicator for day
                Color dayColor = schedule[day, 0] ? Color.Green : Color.Red;
                // The left marker reflects hour 0 alone: green if the day's first hour is on, red
                // otherwise. For example, schedule[3,0] false paints y 6–7 red.
                using (var brush = new SolidBrush(dayColor))
                    g.FillRectangle(brush, 0, day * 2, 2, 2);

                for (int hour = 0; hour < 24; hour++)
                {
                    Color cellColor = schedule[day, hour] ? Color.Green : Color.White;
                    using (var brush = new SolidBrush(cellColor))
                        g.FillRectangle(brush, 2 + hour * 2, day * 2, 2, 2); // Start filling at x=2 to account for side indicators
                }
            }
        }

        return bitmap;
    }
}
