/*
 * Keeps a recording as an undoable list of commands over a list of frames, with the frame pixels
 * held as length-prefixed records in files on disk, and turns a range of frames into an animated
 * GIF. Only Commands is written to the XML metadata. Loading replays every command to rebuild
 * Frames, and Undo and GoToCommandIndex replay the same way from an empty frame list. Each record
 * in the .rec image file and the .tb thumbnail file is an int32 payload length, an int32 width, an
 * int32 height and then the payload. A record's index is its position counted through the saved
 * file and then the temporary file, and SaveImage, Save and the size and TIFF scans all keep that
 * order. GIF export writes the referenced images into a multi-page TIFF and runs convert.exe on a
 * background thread, reading the GIF from its standard output; every Changed event deletes that
 * TIFF so the next export rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Drawing.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using GoonCam.Properties;

namespace GoonCam
{
    public class Recording : IDisposable, IRecording
    {
        #region Events
        /// <summary>
        /// Raised on the conversion thread once Gif holds the new bytes.
        /// </summary>
        public event EventHandler GifConversionDone;
        /// <summary>
        /// Raised by Execute, Undo, Redo and GoToCommandIndex after the frames have been rebuilt;
        /// the handler added in the constructor drops the cached TIFF and image size on every
        /// raise.
        /// </summary>
        public event EventHandler Changed;
        /// <summary>
        /// Raised only by the selection setters; selection changes are not commands and do not mark
        /// the recording unsaved.
        /// </summary>
        public event EventHandler SelectionChanged;
        #endregion

        #region Properties
        /// <summary>
        /// The only list written to XML; GetSerializer gives each entry an element name from its
        /// type. Frames is rebuilt from this list on load.
        /// </summary>
        public List<Command> Commands { get; set; }
        [XmlIgnore]
        public List<FrameInfo> Frames { get; set; }
        [XmlIgnore]
        public List<FrameInfo> Clipboard { get; set; }
        [XmlIgnore]
        public int FramesCount { get { return Frames.Count; } }
        [XmlIgnore]
        public string FileName { get; set; }
        [XmlIgnore]
        public bool Unsaved
        {
            get { return _unsaved; }
            set { _unsaved = value; }
        }
        [XmlIgnore]
        public int LastSelectedFrame { get; set; }
        [XmlIgnore]
        public Selection Selection
        {
            get
            {
                // Groups selected frames into runs of consecutive indexes. The loop runs one step
                // past the last frame so that a run reaching the end is still closed. With
                // selection flags false, true, true, false, true the result gets ranges (1, 2) and
                // (4, 1).
                var result = new Selection();
                result.LastSelectedFrame = LastSelectedFrame;
                var startIndex = -1;
                var count = 0;
                for (int index = 0; index < Frames.Count + 1; index++)
                {
                    if (index < Frames.Count && Frames[index].Selected)
                    {
                        if (startIndex == -1)
                        {
                            startIndex = index;
                            count = 1;
                        }
                        else if (startIndex != -1)
                        {
                            count++;
                        }
                    }
                    else if (startIndex != -1)
                    {
                        result.AddRange(startIndex, count);
                        startIndex = -1;
                        count = 0;
                    }
                }
                return result;
            }
        }
        [XmlIgnore]
        public bool AllFramesSelected { get { return Frames.All(f => f.Selected); } }
        [XmlIgnore]
        public bool NoFramesSelected { get { return Frames.All(f => !f.Selected); } }
        [XmlIgnore]
        public bool HasFramesSelected { get { return Frames.Any(f => f.Selected); } }
        [XmlIgnore]
        public bool CanUndo { get { return _currentCommandIndex > 0; } }
        [XmlIgnore]
        public string PreviousCommand { get { return Commands[_currentCommandIndex - 1].GetName(); } }
        [XmlIgnore]
        public string NextCommand { get { return Commands[_currentCommandIndex].GetName(); } }
        [XmlIgnore]
        public bool CanRedo { get { return _currentCommandIndex < Commands.Count; } }
        [XmlIgnore]
        public IEnumerable<string> CommandNames { get { return Commands.Select(c => c.GetName()); } }
        [XmlIgnore]
        public int CurrentCommandIndex
        {
            get { return _currentCommandIndex; }
        }
        [XmlIgnore]
        public Size ThumbnailSize
        {
            get { return _thumbnailSize; }
        }
        [XmlIgnore]
        public Size ImageSize
        {
            get
            {
                // Size.Empty marks the cached size as stale; SaveImage and every change reset it.
                if (_imageSize == Size.Empty)
                {
                    RecalculateImagesSize();
                }
                return _imageSize;
            }
        }
        [XmlIgnore]
        public byte[] Gif { get; private set; }
        #endregion

        #region Private fields
        private Guid _id;
        private int _currentCommandIndex;
        /// <summary>
        /// Largest thumbnail width and largest height seen by LoadThumbnails, each taken on its
        /// own, so the pair may match no single thumbnail.
        /// </summary>
        private Size _thumbnailSize;
        private Size _imageSize;
        private bool _unsaved;
        /// <summary>
        /// Thumbnail payloads by record index; null means not loaded, which makes LoadThumbnails
        /// read them again.
        /// </summary>
        private List<byte[]> _thumbnails;
        private EncoderParameters _frameEncoderParams;
        /// <summary>
        /// Number of image records across the saved .rec file and the temporary images file;
        /// SaveImage derives the index it returns from it.
        /// </summary>
        private int _sourceFramesCount;
        /// <summary>
        /// The temporary streams are opened with DeleteOnClose, so closing them discards records
        /// that were not saved; the writers wrap those streams and are dropped with them.
        /// </summary>
        private string _tempImagesFileName;
        private string _tempThumbnailsFileName;
        private FileStream _tempImagesFileStream;
        private BinaryWriter _tempImagesFileStreamWriter;
        private FileStream _tempThumbnailsFileStream;
        private BinaryWriter _tempThumbnailsFileStreamWriter;
        /// <summary>
        /// Non-null while a conversion runs; GifConversionInProgress reads it.
        /// </summary>
        private Thread _gifConversionThread;
        private Process _gifConversionProcess;
        /// <summary>
        /// Path of the multi-page TIFF built for export; PrepareTiff reuses the file while this is
        /// set.
        /// </summary>
        private string _tiffFileName;
        private string _imagemagickErrors = "";
        /// <summary>
        /// Shared by all instances and built once by GetSerializer.
        /// </summary>
        private static XmlSerializer _serializer;
        #endregion

        #region Structs
        /// <summary>
        /// Packs ConvertToGif's arguments into one object, as Thread.Start passes a single
        /// parameter to the thread method.
        /// </summary>
        private struct GifConversionParameters
        {
            public int StartFrame;
            public int Length;
            public int Fuzz;
            public bool Dither;
            public bool Resize;
            public int Width;
            public int Height;
            public bool KeepAspect;

            public GifConversionParameters(int startFrame, int length, int fuzz, bool dither, bool resize, int width, int height, bool keepAspect)
            {
                StartFrame = startFrame;
                Length = length;
                Fuzz = fuzz;
                Dither = dither;
                Resize = resize;
                Width = width;
                Height = height;
                KeepAspect = keepAspect;
            }
        }
        #endregion

        /// <summary>
        /// XmlSerializer also builds instances through this constructor, so loaded recordings get
        /// the Changed handler too. An empty FileName means the recording has no files on disk yet.
        /// </summary>
        public Recording()
        {
            _id = Guid.NewGuid();
            Frames = new List<FrameInfo>();
            Commands = new List<Command>();
            Clipboard = new List<FrameInfo>();
            FileName = "";
            Unsaved = false;
            _frameEncoderParams = new EncoderParameters(2);
            _frameEncoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);
            _frameEncoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
            Changed += Recording_Changed;
        }

        #region Events handlers
        /// <summary>
        /// Any change to the frames makes the exported TIFF and the cached largest image size out
        /// of date.
        /// </summary>
        private void Recording_Changed(object sender, EventArgs e)
        {
            DeleteTemporaryTiffFile();
            _imageSize = Size.Empty;
        }
        #endregion

        #region Public methods

        #region Command's
        /// <summary>
        /// Executes a command of the recording
        /// </summary>
        /// <param name="Command">Command to execute</param>
        public void Execute(Command Command)
        {
            // A new command after some undos drops the redo tail. With five commands and index 3,
            // entries 3 and 4 are removed, the new one is added at 3 and the index becomes 4.
            if (_currentCommandIndex < Commands.Count)
            {
                Commands.RemoveRange(_currentCommandIndex, Commands.Count - _currentCommandIndex);
                _currentCommandIndex = Commands.Count;
            }
            Commands.Add(Command);
            // The command changes this recording's frames directly and is applied once, on top of
            // the current state.
            Command.Execute(this);
            _currentCommandIndex++;
            Unsaved = true;
            // Keeps LastSelectedFrame inside the frames that remain; with no frames left it
            // becomes -1.
            if (LastSelectedFrame >= FramesCount)
            {
                LastSelectedFrame = FramesCount - 1;
            }
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public void Undo()
        {
            if (CanUndo)
            {
                // Commands have no inverse here: undo clears the frames and replays every command
                // before the new index from the start.
                Frames.Clear();
                _currentCommandIndex--;
                ExecuteStoredCommands();
                Unsaved = true;
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }
            }
        }

        public void GoToCommandIndex(int index)
        {
            // Moves to any point in the history by the same replay as Undo. The index must lie
            // between zero and Commands.Count; the commands after it stay as the redo tail.
            Frames.Clear();
            _currentCommandIndex = index;
            ExecuteStoredCommands();
            Unsaved = true;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        public void Redo()
        {
            if (CanRedo)
            {
                // Redo applies the next stored command to the current frames without a replay,
                // because those frames already match the state the command was first applied to.
                Commands[_currentCommandIndex].Execute(this);
                _currentCommandIndex++;
                Unsaved = true;
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }
            }
        }

        private void ExecuteStoredCommands()
        {
            // Each command must rebuild frames only from the state left by the ones before it, as
            // this replay starts from a Frames list the caller has cleared or a newly loaded one.
            for (int i = 0; i < _currentCommandIndex; i++)
            {
                Commands[i].Execute(this);
            }
            if (LastSelectedFrame >= FramesCount)
            {
                LastSelectedFrame = FramesCount - 1;
            }
        }
        #endregion

        #region Frame functions
        public bool GetFrameSelected(int i)
        {
            return Frames[i].Selected;
        }

        public void SetFrameSelected(int i, bool value)
        {
            // Throws when i is outside Frames; the event is raised even when the value does not
            // change.
            Frames[i].Selected = value;
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        public void SelectAllFrames(bool value)
        {
            foreach (var frame in Frames)
            {
                frame.Selected = value;
            }
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        public void ClearSelection()
        {
            Frames.ForEach(f => f.Selected = false);
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        public int GetFrameDelay(int i)
        {
            return Frames[i].Delay;
        }

        public Bitmap GetFrameImage(int index)
        {
            // Decodes the thumbnail, not the full image, of the frame's record, so LoadThumbnails
            // must have run. The memory stream is left open because GDI+ reads from it for as long
            // as the returned bitmap is used.
            var memoryStream = new MemoryStream(_thumbnails[Frames[index].FileIndex]);
            return (Bitmap)Image.FromStream(memoryStream);
        }

        #endregion

        #region Thumbnails
        public static IRecording Load(string archiveFilePath)
        {
            // Reads the XML beside the path, replays its commands and then loads the thumbnails
            // from the saved .tb file.
            var result = LoadRecordingMetadataFromArchive(archiveFilePath);
            result.LoadThumbnails();
            return result;
        }

        private static string GetFilePathWithoutExtension(string path)
        {
            // Swaps the extension for the sibling files: C:\rec\clip.dat gives C:\rec\clip, to
            // which .xml, .rec or .tb is then added.
            return Path.GetDirectoryName(path) + @"\" + Path.GetFileNameWithoutExtension(path);
        }

        public void LoadThumbnails()
        {
            // Cached until InvalidateThumbnails clears the list.
            if (_thumbnails != null)
            {
                return;
            }
            _thumbnails = new List<byte[]>();
            _thumbnailSize = Size.Empty;
            if (!String.IsNullOrWhiteSpace(FileName))
            {
                // Saved thumbnails come first and the temporary ones after, the same order in
                // which record indexes are counted.
                LoadThumbnails(GetFilePathWithoutExtension(FileName) + ".tb", false);
            }
            if (!String.IsNullOrWhiteSpace(_tempThumbnailsFileName))
            {
                LoadThumbnails(_tempThumbnailsFileName, true);
            }
            // The image record count is reset to the loaded total, which matches only while each
            // image record has one thumbnail record; SaveImage counts on from here.
            _sourceFramesCount = _thumbnails.Count;
        }

        public void InvalidateThumbnails()
        {
            _thumbnails = null;
        }

        private void LoadThumbnails(string fileName, bool isTempFile)
        {
            // Reads whole records until the end of the stream. The temporary stream is read in
            // place and left open, because closing it would delete it; the position it is left at,
            // the end, is where the next SaveThumbnail writes.
            var file = isTempFile ? _tempThumbnailsFileStream : File.Open(fileName, FileMode.Open);
            file.Seek(0, SeekOrigin.Begin);
            var reader = new BinaryReader(file);
            try
            {
                while (file.Position < file.Length)
                {
                    var length = reader.ReadInt32();
                    var width = reader.ReadInt32();
                    var height = reader.ReadInt32();
                    var buffer = new byte[length];
                    reader.Read(buffer, 0, length);
                    _thumbnails.Add(buffer);
                    if (width > _thumbnailSize.Width)
                    {
                        _thumbnailSize.Width = width;
                    }
                    if (height > _thumbnailSize.Height)
                    {
                        _thumbnailSize.Height = height;
                    }
                }
            }
            finally
            {
                if (!isTempFile)
                {
                    file.Close();
                }
            }
        }
        #endregion

        #region Load/save
        public void Save()
        {
            // Writes only when the recording already has files on disk and has changes; a new
            // recording goes through SaveAs.
            if (!String.IsNullOrEmpty(FileName) && File.Exists(FileName) && Unsaved)
            {
                SaveRecordingMetadataToArchive(FileName);

                if (_tempImagesFileStream != null)
                {
                    // Appending the temporary records after the saved ones keeps every record
                    // index unchanged, since indexes already counted the saved file first.
                    using (var fileStream = File.Open(GetFilePathWithoutExtension(FileName) + ".rec", FileMode.Open))
                    {
                        fileStream.Seek(0, SeekOrigin.End);

                        _tempImagesFileStream.Seek(0, SeekOrigin.Begin);
                        CopyStream(_tempImagesFileStream, fileStream);
                    }
                    using (var fileStream = File.Open(GetFilePathWithoutExtension(FileName) + ".tb", FileMode.Open))
                    {
                        fileStream.Seek(0, SeekOrigin.End);

                        _tempThumbnailsFileStream.Seek(0, SeekOrigin.Begin);
                        CopyStream(_tempThumbnailsFileStream, fileStream);
                    }

                    // Closing the temporary streams deletes them; from here on all records are
                    // read from the saved files.
                    CloseTemporaryFiles();
                }

                Unsaved = false;
            }
        }

        public void SaveAs(string archiveFilePath)
        {
            // Paths are compared after trimming spaces and slashes and ignoring case, so saving to
            // the current path becomes a plain Save.
            var archiveFilePathTrimmed = archiveFilePath.Trim(new char[] { ' ', '/', '\\' }).ToUpper();
            if (archiveFilePathTrimmed == FileName.Trim(new char[] { ' ', '/', '\\' }).ToUpper())
            {
                Save();
                return;
            }
            // There are three cases: saved files plus new temporary records, saved files only, or
            // temporary records only. In each one the target's old .xml, .rec and .tb files are
            // removed first.
            if (_tempImagesFileStream != null && !String.IsNullOrWhiteSpace(FileName))
            {
                DeleteRecording(archiveFilePath);

                SaveRecordingMetadataToArchive(archiveFilePath);

                // The new .rec holds the saved records followed by the temporary ones, the same
                // index order as before.
                using (var fileStream = File.Open(GetFilePathWithoutExtension(archiveFilePath) + ".rec", FileMode.Create))
                {
                    using (var inputFileStream = File.Open(GetFilePathWithoutExtension(FileName) + ".rec", FileMode.Open))
                    {
                        CopyStream(inputFileStream, fileStream);
                        _tempImagesFileStream.Seek(0, SeekOrigin.Begin);
                        CopyStream(_tempImagesFileStream, fileStream);
                    }
                }
                using (var fileStream = File.Open(GetFilePathWithoutExtension(archiveFilePath) + ".tb", FileMode.Create))
                {
                    using (var inputFileStream = File.Open(GetFilePathWithoutExtension(FileName) + ".tb", FileMode.Open))
                    {
                        CopyStream(inputFileStream, fileStream);
                        _tempThumbnailsFileStream.Seek(0, SeekOrigin.Begin);
                        CopyStream(_tempThumbnailsFileStream, fileStream);
                    }
                }

                CloseTemporaryFiles();
            }
            else if (_tempImagesFileStream == null && !String.IsNullOrWhiteSpace(FileName))
            {
                DeleteRecording(archiveFilePath);

                SaveRecordingMetadataToArchive(archiveFilePath);

                CopyFiles(FileName, archiveFilePath);
            }
            else if (String.IsNullOrWhiteSpace(FileName) && _tempImagesFileStream != null)
            {
                DeleteRecording(archiveFilePath);

                SaveRecordingMetadataToArchive(archiveFilePath);

                using (var fileStream = File.Open(GetFilePathWithoutExtension(archiveFilePath) + ".rec", FileMode.Create))
                {
                    _tempImagesFileStream.Seek(0, SeekOrigin.Begin);
                    CopyStream(_tempImagesFileStream, fileStream);
                }
                using (var fileStream = File.Open(GetFilePathWithoutExtension(archiveFilePath) + ".tb", FileMode.Create))
                {
                    _tempThumbnailsFileStream.Seek(0, SeekOrigin.Begin);
                    CopyStream(_tempThumbnailsFileStream, fileStream);
                }

                CloseTemporaryFiles();
            }
            // The recording's own file marks the three files beside it; Save writes only while it
            // exists, and the Open dialog lists it.
            File.Create(archiveFilePath).Close();
            // From here on the recording belongs to the new path, and later Saves append there.
            FileName = archiveFilePath;
            Unsaved = false;
        }

        private void CopyFiles(string source, string destination)
        {
            var sourceData = GetFilePathWithoutExtension(source) + ".rec";
            var sourceThumbnails = GetFilePathWithoutExtension(source) + ".tb";
            var destData = GetFilePathWithoutExtension(destination) + ".rec";
            var destThumbnails = GetFilePathWithoutExtension(destination) + ".tb";
            // File.Copy without overwrite throws when the target exists, which is why SaveAs
            // clears the target first.
            File.Copy(sourceData, destData);
            File.Copy(sourceThumbnails, destThumbnails);
        }

        private void SaveRecordingMetadataToArchive(string fileName)
        {
            DeleteMetadata(fileName);
            // Serializes this object through the shared serializer; every other property is either
            // XmlIgnore or read-only, so only Commands is written.
            using (var archiveFileStream = File.Open(GetFilePathWithoutExtension(fileName) + ".xml", FileMode.Create))
            {
                GetSerializer().Serialize(archiveFileStream, this);
            } 
        }
        #endregion

        private static Recording LoadRecordingMetadataFromArchive(string archiveFilePath)
        {
            var fileName = GetFilePathWithoutExtension(archiveFilePath) + ".xml";
            try
            {
                using (var metaDataStream = File.Open(fileName, FileMode.Open))
                {
                    var reader = new XmlTextReader(metaDataStream);
                    // With no resolver, external DTDs and entities named in the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    var serializer = GetSerializer();
                    // CanDeserialize moves the reader, so the stream is rewound and the serializer
                    // reads it again from the start.
                    if (!serializer.CanDeserialize(reader))
                    {
                        throw new IncorrectMetadataFormatException(String.Format(Properties.Resources.XmlLoadingError, fileName));
                    }
                    metaDataStream.Seek(0, SeekOrigin.Begin);
                    var result = (Recording)serializer.Deserialize(metaDataStream);
                    metaDataStream.Close();
                    // Frames are not stored, so every loaded command is applied to rebuild them.
                    result._currentCommandIndex = result.Commands.Count;
                    result.ExecuteStoredCommands();
                    // FileName keeps the path the caller opened, not the .xml path.
                    result.FileName = archiveFilePath;
                    result.Unsaved = false;
                    return result;
                }
            }
            catch (XmlException)
            {
                // XmlSerializer reports bad content as InvalidOperationException and the text
                // reader as XmlException; both become the same format error naming the .xml file.
                throw new IncorrectMetadataFormatException(String.Format(Properties.Resources.XmlLoadingError, fileName));
            }
            catch (InvalidOperationException)
            {
                throw new IncorrectMetadataFormatException(String.Format(Properties.Resources.XmlLoadingError, fileName));
            }
        }

        public void SaveThumbnail(Size size, byte[] buffer)
        {
            // Appends one record to the temporary thumbnail file, which is created in the system
            // temp folder on first use. The cached _thumbnails list is not updated;
            // InvalidateThumbnails followed by LoadThumbnails reads the new record.
            if (_tempThumbnailsFileStream == null)
            {
                _tempThumbnailsFileName = Path.GetTempFileName();
                _tempThumbnailsFileStream = File.Create(_tempThumbnailsFileName, 4096, FileOptions.DeleteOnClose);
                _tempThumbnailsFileStreamWriter = new BinaryWriter(_tempThumbnailsFileStream);
            }
            // Reads of the same stream rewind it, so the write position is moved back to the end
            // before a record is added.
            if (_tempThumbnailsFileStream.Position < _tempThumbnailsFileStream.Length)
            {
                _tempThumbnailsFileStream.Seek(0, SeekOrigin.End);
            }
            _tempThumbnailsFileStreamWriter.Write(buffer.Length);
            _tempThumbnailsFileStreamWriter.Write(size.Width);
            _tempThumbnailsFileStreamWriter.Write(size.Height);
            _tempThumbnailsFileStreamWriter.Write(buffer, 0, buffer.Length);
        }

        public int SaveImage(Size size, byte[] buffer)
        {
            // Uses the same record layout as SaveThumbnail. The return value is the new record's
            // index: with _sourceFramesCount at 3 the call returns 3 and leaves the count at 4.
            if (_tempImagesFileStream == null)
            {
                _tempImagesFileName = Path.GetTempFileName();
                _tempImagesFileStream = File.Create(_tempImagesFileName, 4096, FileOptions.DeleteOnClose);
                _tempImagesFileStreamWriter = new BinaryWriter(_tempImagesFileStream);
            }
            if (_tempImagesFileStream.Position < _tempImagesFileStream.Length)
            {
                _tempImagesFileStream.Seek(0, SeekOrigin.End);
            }
            _tempImagesFileStreamWriter.Write(buffer.Length);
            _tempImagesFileStreamWriter.Write(size.Width);
            _tempImagesFileStreamWriter.Write(size.Height);
            _tempImagesFileStreamWriter.Write(buffer, 0, buffer.Length);
            _sourceFramesCount++;
            _imageSize = Size.Empty;
            return _sourceFramesCount - 1;
        }

        /// <summary>
        /// Each Command subclass in the assembly is registered as an XML element named after its
        /// type, so the polymorphic Commands list can be written and read back. Renaming a subclass
        /// changes its element name, and saved files that use the old name no longer load. A
        /// serializer with overrides builds an assembly of its own, so one is made and kept.
        /// </summary>
        private static XmlSerializer GetSerializer()
        {
            if (_serializer != null)
            {
                return _serializer;
            }
            var commandsAttributes = new XmlAttributes();
            var commandTypes = from commandType in typeof(Command).Assembly.GetTypes()
                               where commandType.IsSubclassOf(typeof(Command))
                               select commandType;
            foreach (var commandType in commandTypes)
            {
                var attributes = new XmlElementAttribute();
                attributes.ElementName = commandType.Name;
                attributes.Type = commandType;
                commandsAttributes.XmlElements.Add(attributes);
            }

            var xmlOverrides = new XmlAttributeOverrides();
            // The overrides apply only to the Commands member of Recording.
            xmlOverrides.Add(typeof(Recording), "Commands", commandsAttributes);

            _serializer = new XmlSerializer(typeof(Recording), xmlOverrides);
            return _serializer;
        }

        private void RecalculateImagesSize()
        {
            _imageSize = Size.Empty;
            // Only the headers of records that some frame refers to are read. Indexes are sorted
            // and made distinct so that one forward pass is enough: frames with file indexes 3, 1,
            // 3 give [1, 3], records 0 and 2 are skipped, and the scan stops after record 3.
            var fileIndexes = (from f in Frames select f.FileIndex).OrderBy(f => f).Distinct().ToList<int>();
            int fileCounter = 0;
            int currentFileIndex = 0;
            if (!String.IsNullOrWhiteSpace(FileName))
            {
                using (var file = File.Open(GetFilePathWithoutExtension(FileName) + ".rec", FileMode.Open))
                {
                    GetImageSizeFromFile(fileIndexes, file, ref fileCounter, ref currentFileIndex);
                }
            }
            // The counters carry over, so the temporary file's first record continues the count
            // after the last saved record; the stream is rewound because other reads and writes
            // move it.
            if (_tempImagesFileStream != null)
            {
                _tempImagesFileStream.Seek(0, SeekOrigin.Begin);
                GetImageSizeFromFile(fileIndexes, _tempImagesFileStream, ref fileCounter, ref currentFileIndex);
            }
        }

        private void GetImageSizeFromFile(List<int> fileIndexes, FileStream file, ref int fileCounter, ref int currentFileIndex)
        {
            var reader = new BinaryReader(file);
            // The scan stops once every referenced index has been passed. Only the headers of
            // referenced records take part in the maximum.
            while (file.Position < file.Length && currentFileIndex < fileIndexes.Count)
            {
                var length = reader.ReadInt32();
                var width = reader.ReadInt32();
                var height = reader.ReadInt32();
                if (fileIndexes[currentFileIndex] == fileCounter)
                {
                    if (width > _imageSize.Width)
                    {
                        _imageSize.Width = width;
                    }
                    if (height > _imageSize.Height)
                    {
                        _imageSize.Height = height;
                    }
                    file.Seek(length, SeekOrigin.Current);
                    currentFileIndex++;
                }
                else
                {
                    file.Seek(length, SeekOrigin.Current);
                }
                fileCounter++;
            }
        }

        private void PrepareTiff()
        {
            // The TIFF is built once per state: each referenced record becomes one page, in
            // ascending file index order, so a record's page number is its position in the sorted
            // index list. The same file is reused until Changed clears _tiffFileName.
            if (!String.IsNullOrWhiteSpace(_tiffFileName))
            {
                return;
            }
            // GetTempFileName creates an empty file; with no frames no page is written and the
            // file stays empty.
            _tiffFileName = Path.GetTempFileName();
            using (var tiffStream = File.Create(_tiffFileName))
            {
                Image tiffImage = null;
                var fileIndexes = (from f in Frames select f.FileIndex).OrderBy(f => f).Distinct().ToList<int>();
                int fileCounter = 0;
                int currentFileIndex = 0;
                if (!string.IsNullOrWhiteSpace(FileName))
                {
                    using (var file = File.Open(GetFilePathWithoutExtension(FileName) + ".rec", FileMode.Open))
                    {
                        CopyFramesFromSourceToTiff(fileIndexes, file, tiffStream, ref tiffImage, ref fileCounter, ref currentFileIndex);
                    }
                }
                if (_tempImagesFileStream != null)
                {
                    _tempImagesFileStream.Seek(0, SeekOrigin.Begin);
                    CopyFramesFromSourceToTiff(fileIndexes, _tempImagesFileStream, tiffStream, ref tiffImage, ref fileCounter, ref currentFileIndex);
                }
                if (tiffImage != null)
                {
                    // The flush finishes the multi-page file that the first page's Save started.
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                    tiffImage.SaveAdd(parameters);
                    tiffImage.Dispose();
                }
                tiffStream.Close();
            }
        }

        private void CopyFramesFromSourceToTiff(List<int> fileIndexes, FileStream file, FileStream tiffStream, ref Image tiffImage, ref int fileCounter, ref int currentFileIndex)
        {
            // The first decoded page becomes the multi-frame image that later pages are added to,
            // so it stays open until PrepareTiff flushes and disposes it; later pages are disposed
            // once added.
            var imageCodecInfo = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Tiff.Guid);
            var saveFirstEncoderParams = new EncoderParameters(2);
            saveFirstEncoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);
            saveFirstEncoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            var saveOtherEncoderParams = new EncoderParameters(2);
            saveOtherEncoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);
            saveOtherEncoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
            var reader = new BinaryReader(file);
            // Same walk as GetImageSizeFromFile, except that a referenced record's payload is read
            // instead of skipped.
            while (file.Position < file.Length && currentFileIndex < fileIndexes.Count)
            {
                var length = reader.ReadInt32();
                var width = reader.ReadInt32();
                var height = reader.ReadInt32();
                if (fileIndexes[currentFileIndex] == fileCounter)
                {
                    var buffer = new byte[length];
                    reader.Read(buffer, 0, length);
                    // The memory stream stays open, as the decoded image may read from it while it
                    // is saved.
                    var memoryStream = new MemoryStream(buffer);
                    var tiffFrame = Image.FromStream(memoryStream);

                    if (tiffImage == null)
                    {
                        tiffImage = tiffFrame;
                        tiffImage.Save(tiffStream, imageCodecInfo, saveFirstEncoderParams);
                    }
                    else
                    {
                        tiffImage.SaveAdd(tiffFrame, saveOtherEncoderParams);
                        tiffFrame.Dispose();
                    }
                    currentFileIndex++;
                }
                else
                {
                    file.Seek(length, SeekOrigin.Current);
                }
                fileCounter++;
            }
        }

        /// <summary>
        /// True from ConvertToGif until the conversion thread ends or CancelGifConversion clears
        /// it.
        /// </summary>
        public bool GifConversionInProgress { get { return _gifConversionThread != null; } }

        public void ConvertToGif(int startFrame, int length, int fuzz, bool dither, bool resize, int width, int height, bool keepAspect)
        {
            _gifConversionThread = new Thread(ConvertToGifThread);
            // A background thread does not keep the application running if it is still converting
            // at exit.
            _gifConversionThread.IsBackground = true;
            _gifConversionThread.Start(new GifConversionParameters(startFrame, length, fuzz, dither, resize, width, height, keepAspect));
        }

        public void CancelGifConversion()
        {
            // The conversion thread clears both fields when it ends, so they are read once here.
            var thread = _gifConversionThread;
            if (thread != null)
            {
                thread.Abort();
                var process = _gifConversionProcess;
                if (process != null)
                {
                    // Killing the process stops convert.exe; Join then waits for the thread to end
                    // before the TIFF it may be using is deleted.
                    process.Kill();
                    _gifConversionProcess = null;
                }
                thread.Join();
                _gifConversionThread = null;
                if (!string.IsNullOrWhiteSpace(_tiffFileName))
                {
                    DeleteTemporaryTiffFile();
                }
            }
        }

        private void ConvertToGifThread(object parameters)
        {
            // Runs on the conversion thread; the TIFF is built here, or reused if nothing has
            // changed since the last export.
            PrepareTiff();
            var gifParams = (GifConversionParameters)parameters;
            var tiffFileShortName = Path.GetFileName(_tiffFileName);
            if (Gif != null)
            {
                Gif = null;
            }
            // The mapper turns a frame index into the TIFF page of its record, using the same
            // sorted distinct list that PrepareTiff wrote pages from. Frames with file indexes 5,
            // 2, 5 map to pages 1, 0, 1.
            var fileIndexes = (from f in Frames select f.FileIndex).OrderBy(f => f).Distinct().ToList<int>();
            var mapper = new Dictionary<int, int>();
            for (int i = 0; i < FramesCount; i++)
            {
                mapper.Add(i, fileIndexes.IndexOf(Frames[i].FileIndex));
            }
            // -loop 0 makes the GIF repeat without end.
            string imagemagickParams = " -loop 0 ";
            int currentFrameDelay = -1;
            int startIndex = -1;
            // Each frame is its TIFF page, which the mapper gives. Consecutive frames with equal
            // delay on consecutive pages are merged into one "-delay d file[a-b]" run. With
            // StartFrame 0, pages 0-4 and delays 100,100,100,50,50, the runs are
            // "-delay 10 file[0-2]" and "-delay 5 file[3-4]".
            for (int frameIndex = gifParams.StartFrame; frameIndex < Math.Min(FramesCount, gifParams.StartFrame + gifParams.Length); frameIndex++)
            {
                if (frameIndex == gifParams.StartFrame)
                {
                    currentFrameDelay = Frames[frameIndex].Delay;
                    startIndex = mapper[frameIndex];
                    // Delays are divided by ten and rounded as decimals, which rounds halves to
                    // even: 25 gives 2 and 35 gives 4.
                    imagemagickParams += " -delay " + ((int)Math.Round((decimal)currentFrameDelay / 10)).ToString() + " " + tiffFileShortName + "[" + (startIndex) + "-";
                }
                else if (Frames[frameIndex].Delay == currentFrameDelay && mapper[frameIndex] == startIndex + 1)
                {
                    // A run grows only while the delay is equal and the page is exactly one past
                    // the last; a repeated or reordered frame starts a new run.
                    startIndex++;
                }
                else
                {
                    currentFrameDelay = Frames[frameIndex].Delay;
                    imagemagickParams += startIndex + "] ";
                    startIndex = mapper[frameIndex];
                    imagemagickParams += " -delay " + ((int)Math.Round((decimal)currentFrameDelay / 10)).ToString() + " " + tiffFileShortName + "[" + (startIndex) + "-";
                }
            }
            // Closes the last open run.
            imagemagickParams += startIndex + "] ";
            if (gifParams.Resize)
            {
                // Without KeepAspect the size gets a trailing '!', so convert.exe scales to
                // exactly Width by Height.
                imagemagickParams += " -resize " + gifParams.Width + "x" + gifParams.Height + (gifParams.KeepAspect ? " " : "! ");
            }
            if (gifParams.Fuzz > 0)
            {
                imagemagickParams += " -fuzz " + gifParams.Fuzz + "% ";
            }
            imagemagickParams += " -layers Optimize ";
            if (gifParams.Dither)
            {
                imagemagickParams += " -ordered-dither o8x8,8,8,4 +map ";
            }
            // gif:- sends the GIF to standard output, which is read below instead of a file.
            imagemagickParams += " gif:-";
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = @"convert.exe";
            startInfo.Arguments = imagemagickParams;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            // The working directory is the TIFF's folder, so the short file name in the arguments
            // resolves.
            startInfo.WorkingDirectory = Path.GetDirectoryName(_tiffFileName);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            _gifConversionProcess = new Process();
            _gifConversionProcess.StartInfo = startInfo;
            _gifConversionProcess.EnableRaisingEvents = true;
            _gifConversionProcess.Start();
            // Standard error is read asynchronously, line by line, into _imagemagickErrors, while
            // standard output is read to its end on this thread; draining both keeps convert.exe
            // from blocking on a full pipe.
            _gifConversionProcess.ErrorDataReceived += _gifConversionProcess_ErrorDataReceived;
            _gifConversionProcess.BeginErrorReadLine();
            var memoryStream = new MemoryStream();
            CopyStream(_gifConversionProcess.StandardOutput.BaseStream, memoryStream);
            Gif = memoryStream.ToArray();
            // WaitForExit comes after the output has been read to its end, so the process cannot
            // stall waiting for a reader.
            _gifConversionProcess.WaitForExit();
            // Clearing the fields before raising the event makes GifConversionInProgress false
            // inside handlers.
            _gifConversionThread = null;
            _gifConversionProcess = null;
            if (GifConversionDone != null)
            {
                GifConversionDone(this, EventArgs.Empty);
            }
        }

        void _gifConversionProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            _imagemagickErrors += e.Data + "\r\n";
        }

        private static void CopyStream(Stream source, Stream target)
        {
            // Copies from the source's current position to its end in 4096-byte chunks, so callers
            // rewind temporary streams before copying them.
            const int size = 4096;
            var bytes = new byte[size];
            int numBytes;
            while ((numBytes = source.Read(bytes, 0, size)) > 0)
            {
                target.Write(bytes, 0, numBytes);
            }
        }

        private void DeleteMetadata(string fileName)
        {
            var metadataFile = GetFilePathWithoutExtension(fileName) + ".xml";
            DeleteFile(metadataFile);
        }

        private void DeleteRecording(string fileName)
        {
            // Removes the .xml, .rec and .tb files beside the path; missing files are skipped.
            var metadataFile = GetFilePathWithoutExtension(fileName) + ".xml";
            var dataFile = GetFilePathWithoutExtension(fileName) + ".rec";
            var thumbnailsFile = GetFilePathWithoutExtension(fileName) + ".tb";
            DeleteFile(metadataFile);
            DeleteFile(dataFile);
            DeleteFile(thumbnailsFile);
        }

        private void DeleteFile(string fileName)
        {
            // Turns IO and access errors into FileCanNotBeDeletedException with a message naming
            // the file.
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (IOException)
            {
                throw new FileCanNotBeDeletedException(String.Format(Properties.Resources.IOExceptionMessage, fileName));
            }
            catch (UnauthorizedAccessException)
            {
                throw new FileCanNotBeDeletedException(String.Format(Properties.Resources.UnauthorizedAccessExceptionMessage, fileName));
            }
        }

        private void CloseTemporaryFiles()
        {
            CloseTemporaryImagesFile();
            CloseTemporaryThumbnailsFile();
        }

        private void CloseTemporaryImagesFile()
        {
            // Closing deletes the temporary file because of DeleteOnClose; with the stream
            // cleared, the next SaveImage creates a new file.
            if (_tempImagesFileStream != null)
            {
                _tempImagesFileStream.Close();
                _tempImagesFileStream = null;
                _tempImagesFileStreamWriter = null;
                _tempImagesFileName = null;
            }
        }

        private void CloseTemporaryThumbnailsFile()
        {
            // Clearing the name as well makes LoadThumbnails skip the temporary thumbnails and the
            // next SaveThumbnail create a new file.
            if (_tempThumbnailsFileStream != null)
            {
                _tempThumbnailsFileStream.Close();
                _tempThumbnailsFileStream = null;
                _tempThumbnailsFileStreamWriter = null;
                _tempThumbnailsFileName = null;
            }
        }

        private void DeleteTemporaryTiffFile()
        {
            if (!String.IsNullOrWhiteSpace(_tiffFileName) && File.Exists(_tiffFileName))
            {
                File.Delete(_tiffFileName);
            }
            // PrepareTiff reuses the TIFF while it has a name, so the name goes with the file.
            _tiffFileName = null;
        }

        public void Close()
        {
            // Each step checks for an open stream or a named TIFF first, so calling this again
            // does nothing more.
            CloseTemporaryFiles();
            DeleteTemporaryTiffFile();
        }

        public void Dispose()
        {
            // Both Dispose and the finalizer end in Close, so the temporary files and the TIFF are
            // removed either way.
            Dispose(true);
        }

        ~Recording()
        {
            Dispose(false);
        }

        protected void Dispose(bool calledFromDispose)
        {
            Close();
        }
        #endregion
    }
}
