/*
 * Defines the edits that can be applied to a Recording as command objects. Each command carries
 * its inputs, which are a Selection, a list of frames or a delay value. Execute applies the change
 * directly to the recording's Frames list or Clipboard, and GetName builds a readable label from
 * those inputs. Copy, Cut and Paste share state through recording.Clipboard, so Paste inserts
 * whatever the last Copy or Cut left there.
 */
using System.Collections.Generic;
using System.Linq;

namespace GoonCam
{
    /// <summary>
    /// A run of Count consecutive frame indexes starting at StartIndex.
    /// </summary>
    public struct Range
    {
        public int StartIndex;
        public int Count;

        public Range(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        public override string ToString()
        {
            if (Count == 0)
                return "";
            if (Count == 1)
                return StartIndex.ToString();
            // The end is inclusive, so StartIndex 3 with Count 4 prints as "3-6".
            return StartIndex + "-" + ((StartIndex + Count) - 1);
        }
    }

    public abstract class Command
    {
        public Selection Selection { get; set; }

        /// <summary>
        /// Changes the given recording in place using the command's stored inputs.
        /// </summary>
        public abstract void Execute(Recording recording);

        public abstract string GetName();
    }

    public class AddFramesCommand : Command
    {
        public AddFramesCommand() { }
        public AddFramesCommand(List<FrameInfo> frames)
        {
            Frames = frames;
        }

        public List<FrameInfo> Frames { get; set; }

        /// <summary>
        /// Appends the frames to the end of the recording in list order. Each one is a newly built
        /// FrameInfo with its fields copied, so the recording does not hold the same objects as
        /// Frames.
        /// </summary>
        public override void Execute(Recording recording)
        {
            foreach (var frame in Frames)
            {
                recording.Frames.Add(new FrameInfo
                {
                    FileIndex = frame.FileIndex,
                    Delay = frame.Delay,
                    Selected = frame.Selected,
                    Visible = frame.Visible
                });
            }

        }

        public override string GetName()
        {
            return "Recording " + Frames.Count + " frames";
        }
    }

    public class DeleteCommand : Command
    {
        public DeleteCommand() { }
        public DeleteCommand(Selection selection)
        {
            Selection = selection;
        }
        /// <summary>
        /// Relies on SelectedRanges being in ascending order and not overlapping, because each
        /// removal shifts every later frame down.
        /// </summary>
        public override void Execute(Recording recording)
        {
            int accom = 0;
            foreach (Range r in Selection.SelectedRanges)
            {
                // accom counts the frames already removed. For ranges (2,3) and (8,1), the first
                // call removes indexes 2 to 4, and the second call then removes index 8-3=5.
                recording.Frames.RemoveRange(r.StartIndex - accom, r.Count);
                accom += r.Count;
            }
        }

        public override string GetName()
        {
            return "Delete " + Selection.ToString();
        }
    }

    public class DeleteAndAddDelayCommand : Command
    {
        public DeleteAndAddDelayCommand() { }
        public DeleteAndAddDelayCommand(Selection selection)
        {
            Selection = selection;
        }
        /// <summary>
        /// Works like DeleteCommand, but first folds the removed frames' delays into the frame just
        /// before each range, so that frame plays for the removed frames' time as well.
        /// </summary>
        public override void Execute(Recording recording)
        {
            int accom = 0;
            foreach (Range r in Selection.SelectedRanges)
            {
                int startIndex = r.StartIndex - accom;

                // For delays [100,50,50,100] and range (1,2), the sum is 100, frame 0 becomes 200,
                // and the list ends as [200,100].
                int delay = recording.Frames.GetRange(startIndex, r.Count).Sum((f) => f.Delay);
                // When a range starts at frame 0 there is no preceding frame, so its delay is
                // dropped.
                if (startIndex > 0) recording.Frames[startIndex - 1].Delay += delay;
                recording.Frames.RemoveRange(startIndex, r.Count);
                accom += r.Count;
            }
        }

        public override string GetName()
        {
            return "Delete and  Add Delay " + Selection.ToString();
        }
    }

    public class SetDelayCommand : Command
    {
        public SetDelayCommand() { }
        public SetDelayCommand(Selection selection, int delay)
        {
            Selection = selection;
            Delay = delay;
        }
        public int Delay { get; set; }

        public override void Execute(Recording recording)
        {
            // Uses the flat index list rather than ranges, because every selected frame is treated
            // on its own.
            foreach (int i in Selection.Indexes)
            {
                recording.Frames[i].Delay = Delay;
            }
        }

        public override string GetName()
        {
            return "Set Delay " + Delay + " on " + Selection.ToString();
        }
    }

    public class AddDelayCommand : Command
    {
        public AddDelayCommand() { }
        public AddDelayCommand(Selection selection, int delay)
        {
            Selection = selection;
            Delay = delay;
        }
        public int Delay { get; set; }

        public override void Execute(Recording recording)
        {
            foreach (int i in Selection.Indexes)
            {
                recording.Frames[i].Delay += Delay;
            }
        }

        public override string GetName()
        {
            return "Add Delay " + Delay + " on " + Selection.ToString();
        }
    }

    public class MultiplyDelayCommand : Command
    {
        public MultiplyDelayCommand() { }
        public MultiplyDelayCommand(Selection selection, float multiplier)
        {
            Selection = selection;
            Multiplier = multiplier;
        }
        public float Multiplier { get; set; }

        public override void Execute(Recording recording)
        {
            foreach (int i in Selection.Indexes)
            {
                // The cast truncates toward zero, so a delay of 45 multiplied by 0.5 becomes 22.
                recording.Frames[i].Delay = (int)(recording.Frames[i].Delay * Multiplier);
            }
        }

        public override string GetName()
        {
            return "Multiply Delay by " + Multiplier.ToString("0.00") + " on " + Selection.ToString();
        }
    }

    public class CopyCommand : Command
    {
        public CopyCommand() { }
        public CopyCommand(Selection selection)
        {
            Selection = selection;
        }
        public override void Execute(Recording recording)
        {
            // Copies only the first selected range. An empty selection leaves the clipboard
            // unchanged.
            if (Selection.SelectedRanges.Count > 0)
            {
                recording.Clipboard.Clear();
                var r = Selection.SelectedRanges[0];
                for (int i = r.StartIndex; i < r.StartIndex + r.Count; i++)
                {
                    recording.Clipboard.Add(recording.Frames[i]);
                }
            }
        }

        public override string GetName()
        {
            return "Copy " + Selection.ToString();
        }
    }

    public class CutCommand : Command
    {
        public CutCommand() { }
        public CutCommand(Selection selection)
        {
            Selection = selection;
        }
        public override void Execute(Recording recording)
        {
            if (Selection.SelectedRanges.Count > 0)
            {
                recording.Clipboard.Clear();
                var r = Selection.SelectedRanges[0];
                for (int i = r.StartIndex; i < r.StartIndex + r.Count; i++)
                {
                    recording.Clipboard.Add(recording.Frames[i]);
                }
                // Removal happens after the frames are added to the clipboard, while the indexes
                // still point at them.
                recording.Frames.RemoveRange(r.StartIndex, r.Count);
            }
        }

        public override string GetName()
        {
            return "Cut " + Selection.ToString();
        }
    }

    public class PasteCommand : Command
    {
        public PasteCommand() { }
        public PasteCommand(Selection selection)
        {
            Selection = selection;
        }
        public override void Execute(Recording recording)
        {
            // A value of -1 is accepted and stands for the empty first grid cell, so the clipboard
            // is inserted before frame 0. -2 and values at or past the frame count do nothing.
            if (Selection.LastSelectedFrame > -2 && Selection.LastSelectedFrame < recording.FramesCount)
            {
                int destIndex = Selection.LastSelectedFrame;
                foreach (var frame in recording.Clipboard)
                {
                    // Every insert builds a new FrameInfo, so pasting twice adds separate objects.
                    recording.Frames.Insert(destIndex + 1, new FrameInfo
                    {
                        FileIndex = frame.FileIndex,
                        Delay = frame.Delay,
                        Selected = frame.Selected,
                        Visible = frame.Visible
                    });
                    // Advancing the index keeps clipboard order. With LastSelectedFrame 3 and two
                    // clipboard frames, they land at indexes 4 and 5.
                    destIndex++;
                }
            }
        }

        public override string GetName()
        {
            return "Paste at " + Selection.LastSelectedFrame;
        }
    }

    public class ReverseCommand : Command
    {
        public ReverseCommand() { }
        public ReverseCommand(Selection selection)
        {
            Selection = selection;
        }
        /// <summary>
        /// Reverses each range on its own by swapping from both ends toward the middle.
        /// </summary>
        public override void Execute(Recording recording)
        {
            foreach (Range r in Selection.SelectedRanges)
            {
                // For Count 5 the loop runs for i 0 and 1, swapping 0↔4 and 1↔3, and the middle
                // frame stays where it is.
                for (int i = 0; i < r.Count / 2; i++)
                {
                    FrameInfo tmp = recording.Frames[r.StartIndex + i];
                    recording.Frames[r.StartIndex + i] = recording.Frames[r.StartIndex + r.Count - 1 - i];
                    recording.Frames[r.StartIndex + r.Count - 1 - i] = tmp;
                }
            }
        }

        public override string GetName()
        {
            return "Reverse " + Selection;
        }
    }
}
