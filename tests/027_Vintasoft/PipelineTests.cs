using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageColors;
using Vintasoft.Imaging.ImageProcessing;
using Vintasoft.Imaging.ImageProcessing.Effects;
using Vintasoft.Imaging.ImageProcessing.Info;
using Vintasoft.Imaging.ImageProcessing.Transforms;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging.Processing.Analyzers;
using Xunit;
using static Tests.TestImages;

namespace Tests
{
    public class PipelineTests
    {
        public PipelineTests()
        {
            TestLicence.Use();
        }

        // test data: a command that appends text, an analyzer of the text length, a first-letter predicate

        sealed class Append : ProcessingCommand<StringBuilder>
        {
            readonly string text;
            public Append(string text) { this.text = text; }
            public override string Name { get { return "append " + text; } }
            public override ProcessingResult Execute(StringBuilder target, ProcessingState processingState)
            {
                target.Append(text);
                return new ProcessingTargetChangedResult(this, target);
            }
        }

        sealed class Length : Analyzer<StringBuilder, int>
        {
            public Length() : base("length") { }
            public override ProcessingResult Execute(StringBuilder target, ProcessingState processingState)
            {
                return new AnalyzerResult<int>(this, target, target.Length);
            }
        }

        sealed class StartsWith : PredicateAnalyzer<string>
        {
            readonly char letter;
            public int Calls;
            public StartsWith(char letter) : base("starts with " + letter) { this.letter = letter; }
            protected override bool Analyze(string target)
            {
                Calls++;
                return target.Length > 0 && target[0] == letter;
            }
        }

        sealed class Record : ProcessingCommand<IEnumerable<string>>
        {
            public readonly List<string> Seen = new List<string>();
            public override string Name { get { return "record"; } }
            public override ProcessingResult Execute(IEnumerable<string> target, ProcessingState processingState)
            {
                Seen.AddRange(target);
                return new ProcessingResult(this, target);
            }
        }

        sealed class Tracked : ProcessingResult
        {
            public int Disposed;
            public Tracked() : base(null, null) { }
            public override void Dispose() { Disposed++; }
        }

        sealed class Width : PropertyGetter<VintasoftImage, int>
        {
            public Width() : base("width") { }
            public override bool TryGetPropertyValue(VintasoftImage target, out int value)
            {
                value = target.Width;
                return true;
            }
        }

        // processing framework

        [Fact]
        public void CompositeProcessingCommand_RunsCommandsInOrder()
        {
            StringBuilder text = new StringBuilder("x");
            ProcessingResult result = new CompositeProcessingCommand<StringBuilder>("two", new Append("a"), new Append("b")).Execute(text);
            Assert.Equal("xab", text.ToString());
            Assert.IsType<CompositeProcessingResult>(result);
            Assert.Null(new CompositeProcessingCommand<StringBuilder>("none").Execute(text));
        }

        [Fact]
        public void ConditionalCommand_ChoosesBranchByComparison()
        {
            AnalyzerResultsComparer<StringBuilder, int> longer = new AnalyzerResultsComparer<StringBuilder, int>(new Length(), ComparisonOperator.Greater, 3);
            ConditionalCommand<StringBuilder> command = new ConditionalCommand<StringBuilder>(longer, new Append("L"), new Append("S"));
            StringBuilder shortText = new StringBuilder("ab");
            StringBuilder longText = new StringBuilder("abcd");
            command.Execute(shortText);
            command.Execute(longText);
            Assert.Equal("abS", shortText.ToString());
            Assert.Equal("abcdL", longText.ToString());
        }

        [Fact]
        public void ConditionalCommand_StoredPredicateResultsComeFirst()
        {
            ConditionalCommand<StringBuilder> command = new ConditionalCommand<StringBuilder>(
                new AnalyzerResultsComparer<StringBuilder, int>(new Length(), ComparisonOperator.Equal, 0), new Append("e"));
            using (ProcessingState state = new ProcessingState())
            {
                state.StorePredicateResults = true;
                Assert.IsType<CompositeProcessingResult>(command.Execute(new StringBuilder(), state));
                // the condition is false and there is no else branch: no result
                Assert.Null(command.Execute(new StringBuilder("a"), state));
            }
        }

        [Fact]
        public void CompositePredicateAnalyzer_OrAndAndStopEarly()
        {
            StartsWith a = new StartsWith('a');
            StartsWith b = new StartsWith('b');
            bool value;
            Assert.True(new CompositePredicateAnalyzer<string>(ConditionalOperator.Or, a, b).TryAnalyze("apple", out value));
            Assert.True(value);
            Assert.Equal(0, b.Calls);

            Assert.True(new CompositePredicateAnalyzer<string>(ConditionalOperator.And, b, a).TryAnalyze("apple", out value));
            Assert.False(value);
            Assert.Equal(1, a.Calls);
        }

        [Fact]
        public void SetContainsAnalyzerResultPredicate_TestsValueAgainstSet()
        {
            SetContainsAnalyzerResultPredicate<StringBuilder, int> lengthIn = new SetContainsAnalyzerResultPredicate<StringBuilder, int>(new Length(), 2, 5);
            bool value;
            lengthIn.TryAnalyze(new StringBuilder("ab"), out value);
            Assert.True(value);
            lengthIn.TryAnalyze(new StringBuilder("abc"), out value);
            Assert.False(value);
        }

        [Fact]
        public void ConvertTarget_RunsCommandsOnlyOnTargetsOfTheirType()
        {
            IProcessingCommand<object> command = CompositeProcessingCommand<object>.ConvertTarget<StringBuilder>("builders", new Append("!"));
            StringBuilder text = new StringBuilder("hi");
            using (ProcessingState state = new ProcessingState())
            {
                Assert.NotNull(command.Execute(text, state));
                Assert.Null(command.Execute("not a builder", state));
            }
            Assert.Equal("hi!", text.ToString());
        }

        [Fact]
        public void TargetCollector_ExecutorProcessesDistinctCollectedTargets()
        {
            TargetCollector<string> collector = new TargetCollector<string>(new StartsWith('a'));
            Record record = new Record();
            using (ProcessingState state = new ProcessingState())
            {
                foreach (string word in new string[] { "apple", "berry", "avocado", "apple" })
                    collector.Execute(word, state);
                new CollectedAnalyzerResultExecutor<int, string, string>(collector, record).Execute(0, state);
            }
            record.Seen.Sort();
            Assert.Equal(new string[] { "apple", "avocado" }, record.Seen.ToArray());
        }

        [Fact]
        public void VerificationProfile_FailsImageThatActivatesTrigger()
        {
            Trigger<VintasoftImage> tooWide = ProcessingHelper.CreateTrigger<VintasoftImage>("too wide",
                ProcessingHelper.CreateValueComparer<VintasoftImage, int>(new Width(), ComparisonOperator.Greater, 8), true, TriggerSeverity.Important);
            VerificationProfile<VintasoftImage> profile = new VerificationProfile<VintasoftImage>("size", tooWide);
            List<string> fired = new List<string>();
            using (VintasoftImage small = MakeSplit(8, 2, 0x000000, 0xFFFFFF), wide = MakeSplit(16, 2, 0x000000, 0xFFFFFF))
            using (ProcessingState state = new ProcessingState())
            {
                state.TriggerActivated += (sender, e) => fired.Add(e.Result.Description);
                using (VerificationProfileResult result = profile.Verify(small, state))
                    Assert.True(result.IsPassed);
                using (VerificationProfileResult result = profile.Verify(wide, state))
                    Assert.False(result.IsPassed);
                // a thrown activation stops the verification and is still counted
                state.ThrowTriggerActivatedException = true;
                using (VerificationProfileResult result = profile.Verify(wide, state))
                    Assert.False(result.IsPassed);
            }
            Assert.Equal(new string[] { "too wide" }, fired.ToArray());
        }

        [Fact]
        public void ProcessingCommandTree_RunsCollectedResultCommandsAfterCollecting()
        {
            Record record = new Record();
            ProcessingCommandTree<string> tree = new ProcessingCommandTree<string>("tree", new IProcessingCommandInfo[] {
                ProcessingHelper.CreateCollectorResultsAnalyzer<string, string, string>(new TargetCollector<string>(new StartsWith('a')), record) });
            Assert.NotNull(tree.Execute("apple"));
            Assert.Equal(new string[] { "apple" }, record.Seen.ToArray());
        }

        [Fact]
        public void TriggerActivationPredicate_ReportsInnerActivationsAsOne()
        {
            Trigger<string> inner = ProcessingHelper.CreateTrigger<string>(new StartsWith('a'), true, TriggerSeverity.Critical);
            Trigger<string> outer = ProcessingHelper.CreateTrigger<string>("outer",
                ProcessingHelper.CreateTriggerActivationPredicate<string>(TriggerSeverity.Critical, inner, inner), true, TriggerSeverity.Important);
            Trigger<string> otherSeverity = ProcessingHelper.CreateTrigger<string>("major",
                ProcessingHelper.CreateTriggerActivationPredicate<string>(TriggerSeverity.Major, inner), true, TriggerSeverity.Important);
            List<string> fired = new List<string>();
            using (ProcessingState state = new ProcessingState())
            {
                state.TriggerActivated += (sender, e) => fired.Add(e.Result.Description);
                Assert.NotNull(outer.Execute("apple", state));
                Assert.Null(outer.Execute("berry", state));
                Assert.Null(otherSeverity.Execute("apple", state));
            }
            Assert.Equal(new string[] { "outer" }, fired.ToArray());
        }

        [Fact]
        public void ProcessingState_ProgressReportsPercentAndCancels()
        {
            List<int> seen = new List<int>();
            using (ProcessingState state = new ProcessingState((sender, e) =>
            {
                seen.Add(e.Progress);
                e.Cancel = e.Progress >= 50;
            }))
            {
                state.ProgressController.Start("job", 4, this);
                Assert.True(state.ProgressController.Next(true));
                Assert.False(state.ProgressController.Next(true));
            }
            Assert.Equal(new int[] { 25, 50 }, seen.ToArray());
        }

        [Fact]
        public void ProcessingState_ReplacedAndRemainingCachedResultsAreDisposed()
        {
            Tracked first = new Tracked();
            Tracked second = new Tracked();
            ProcessingCommand<StringBuilder> command = new Append("a");
            ProcessingState state = new ProcessingState();
            state.SetCachedResult(command, "key", first);
            state.SetCachedResult(command, "key", second);
            Assert.Equal(1, first.Disposed);
            state.Dispose();
            Assert.Equal(1, second.Disposed);
        }

        // image processing and analysis jobs not covered in ProcessingTests

        [Fact]
        public void CropCommand_KeepsRegionPixels()
        {
            using (VintasoftImage image = MakeSplit(8, 2, 0xFF0000, 0x0000FF))
            {
                new CropCommand(new Rectangle(4, 0, 4, 2)).ExecuteInPlace(image);
                Assert.Equal(4, image.Width);
                Assert.Equal(0x0000FF, PixelAt(image, 0, 1));
            }
        }

        [Fact]
        public void FillRectangleCommand_FillsOnlyTheRectangle()
        {
            using (VintasoftImage image = MakeSplit(4, 4, 0, 0))
            {
                new FillRectangleCommand(new Rgb24Color(0, 255, 0), new Rectangle(1, 1, 2, 2)).ExecuteInPlace(image);
                Assert.Equal(0x00FF00, PixelAt(image, 2, 2));
                Assert.Equal(0x000000, PixelAt(image, 3, 3));
            }
        }

        [Fact]
        public void MosaicCommand_AveragesTile()
        {
            using (VintasoftImage image = MakeSplit(4, 4, 0x000000, 0xFFFFFF))
            {
                new MosaicCommand(4).ExecuteInPlace(image);
                int c = PixelAt(image, 0, 0);
                Assert.Equal(c, PixelAt(image, 3, 3));
                Assert.InRange(c & 0xFF, 0x7E, 0x81);
            }
        }

        [Fact]
        public void SolarizeCommand_RefusesGray8()
        {
            using (VintasoftImage image = MakeSplit(4, 4, 0, 0xFFFFFF))
            {
                new ChangePixelFormatCommand(PixelFormat.Gray8).ExecuteInPlace(image);
                Assert.Throws<ImageProcessingException>(() => new SolarizeCommand().ExecuteInPlace(image));
            }
        }

        [Fact]
        public void GetHistogramCommand_CountsLuminosityLevels()
        {
            using (VintasoftImage image = MakeSplit(10, 2, 0x000000, 0xFFFFFF))
            {
                GetHistogramCommand command = new GetHistogramCommand();
                command.ExecuteInPlace(image);
                Assert.Equal(10, command.LuminosityHistogram[0]);
                Assert.Equal(10, command.LuminosityHistogram[255]);
            }
        }

        [Fact]
        public void GetColorCountCommand_CountsDistinctColours()
        {
            using (VintasoftImage image = MakeSplit(6, 3, 0x102030, 0xA0B0C0))
            {
                GetColorCountCommand command = new GetColorCountCommand();
                command.ExecuteInPlace(image);
                Assert.Equal(2, command.ColorCount);
            }
        }

        [Fact]
        public void GetBackgroundColorCommand_FindsDominantColour()
        {
            using (VintasoftImage image = MakeSplit(10, 10, 0xFFFFFF, 0xFFFFFF))
            {
                PixelManipulator pm = image.OpenPixelManipulator();
                pm.LockPixels(new Rectangle(0, 0, 10, 10), BitmapLockMode.Write);
                pm.SetPixelArgbColor(4, 4, 0x000000);
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
                GetBackgroundColorCommand command = new GetBackgroundColorCommand();
                command.ExecuteInPlace(image);
                Assert.True(command.IsBackgroundColorFound);
                Assert.Equal(0xFFFFFF, command.BackgroundColor.ToArgb() & 0xFFFFFF);
            }
        }

        [Fact]
        public void IsImageBlackWhiteCommand_TellsBlackWhiteFromGray()
        {
            using (VintasoftImage blackWhite = MakeSplit(4, 4, 0x000000, 0xFFFFFF))
            using (VintasoftImage gray = MakeSplit(4, 4, 0x000000, 0x808080))
            {
                IsImageBlackWhiteCommand command = new IsImageBlackWhiteCommand();
                command.ExecuteInPlace(blackWhite);
                Assert.True(command.Result.IsImageBlackWhite);
                command.ExecuteInPlace(gray);
                Assert.False(command.Result.IsImageBlackWhite);
            }
        }

        [Fact]
        public void RotateCommand_QuarterTurnClockwise()
        {
            using (VintasoftImage image = MakeSplit(4, 2, 0xFF0000, 0x0000FF))
            {
                new RotateCommand(90).ExecuteInPlace(image);
                Assert.Equal(2, image.Width);
                Assert.Equal(4, image.Height);
                // the left (red) half turns to the top
                Assert.Equal(0xFF0000, PixelAt(image, 1, 0));
                Assert.Equal(0x0000FF, PixelAt(image, 0, 3));
            }
        }

        [Fact]
        public void RotateCommand_FillsCornersWithBorderColourAndKeepsBlackWhite()
        {
            using (VintasoftImage image = MakeSplit(20, 20, 0x000000, 0x000000))
            {
                new ChangePixelFormatToBlackWhiteCommand(BinarizationMode.Threshold).ExecuteInPlace(image);
                new RotateCommand(45, BorderColorType.White).ExecuteInPlace(image);
                Assert.Equal(PixelFormat.BlackWhite, image.PixelFormat);
                Assert.InRange(image.Width, 28, 29);
                Assert.Equal(0xFFFFFF, PixelAt(image, 0, 0));
                Assert.Equal(0x000000, PixelAt(image, image.Width / 2, image.Height / 2));
            }
        }

        [Fact]
        public void FlipCommand_MirrorsAlongX()
        {
            using (VintasoftImage image = MakeSplit(4, 2, 0xFF0000, 0x0000FF))
            {
                new FlipCommand(ImageRotateFlipType.RotateNoneFlipX).ExecuteInPlace(image);
                Assert.Equal(0x0000FF, PixelAt(image, 0, 0));
                Assert.Equal(0xFF0000, PixelAt(image, 3, 1));
            }
        }
    }
}
