/*
 * Checks MainViewModel against a RecordingWrapper that only notes the axis each read asks for. It
 * covers the read commands, the language commands and the offered template list. The language test
 * changes the shared LocalizeDictionary singleton and the static Language resources, and its last
 * step returns them to English.
 */
using Core.Model;
using TedsBasic.ViewModel;
using WPFLocalizeExtension.Engine;
using Xunit;

namespace TedsBasic.Tests
{
    public class MainViewModelTests
    {
        [Fact]
        public void ReadCommandsPassTheirAxisToTheReader()
        {
            var wrapper = new RecordingWrapper();
            var vm = new MainViewModel(wrapper);
            vm.ReadXCommand.Execute(null);
            vm.ReadYCommand.Execute(null);
            vm.ReadZCommand.Execute(null);
            vm.ReadCommand.Execute(null);
            // Each read appends its axis character, and ReadCommand also asks for z, so the four
            // commands give "xyzz".
            Assert.Equal("xyzz", wrapper.Axes);
        }

        [Fact]
        public void LanguageCommandsRelabelTheWindowAndTheTemplate25Lists()
        {
            var vm = new MainViewModel(new RecordingWrapper());
            const string fileMenu = "TedsBasic:Language:FileMenu";

            vm.SelectGermanCommand.Execute(null);
            Assert.Equal("Datei", LocalizeDictionary.Instance[fileMenu]);
            Assert.Equal("Datei", Language.FileMenu);
            Assert.Equal(new[] { "positiv", "negativ" }, vm.Template25.PolarityCollection);
            // The German Selector1 list keeps four entries, so index 3 exists; the English lists
            // are checked at Selector1 index 0 and at a Selector2 count of two.
            Assert.Equal(4, vm.Template25.Selector1Contents.Count);
            Assert.StartsWith("3 - Kraft", vm.Template25.Selector1Contents[3]);
            Assert.Equal("1 - Transferfunktion - spezifiziert", vm.Template25.Selector2Contents[1]);

            vm.SelectCyrilicCommand.Execute(null);
            Assert.Equal("Датотека", LocalizeDictionary.Instance[fileMenu]);

            vm.SelectEnglishLanguageCommand.Execute(null);
            Assert.Equal("File", LocalizeDictionary.Instance[fileMenu]);
            Assert.Equal(new[] { "positive", "negative" }, vm.Template25.PolarityCollection);
            Assert.Equal("0 - Acceleration Extended Functionality - none", vm.Template25.Selector1Contents[0]);
            Assert.Equal(2, vm.Template25.Selector2Contents.Count);
        }

        [Fact]
        public void EveryTemplateThatTheProgramSelectsIsOffered()
        {
            var vm = new MainViewModel(new RecordingWrapper());
            Assert.Equal(new[] { "0 Accelerometer", "25 Accelerometer & Force", "100 Special Template", "101 Special Template" }, vm.Templates);
            // A new view model starts with no template selected, at index -1.
            Assert.Equal(-1, vm.SelectedTemplate);
        }
    }
}
