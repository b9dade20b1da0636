/*
 * Hosts a step-by-step wizard whose pages are described in an XML tree built inside this class.
 * The constructor turns that XML into a Scenario, hooks the scenario's Exit to closing the window,
 * and makes the scenario the data context for XAML bindings. The three click handlers do no work
 * of their own: each forwards to GoHome, GoPrev or GoNext on the Scenario. Which steps exist and
 * in what order therefore comes from the Scenario and the XML, not from this window. The
 * constructor must finish before any handler fires, because the handlers use the scenario it
 * assigns.
 */
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using SVIUpdate.M;

namespace SVIUpdate.V
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Assigned once in the constructor and not replaced here. The handlers rely on it being
        /// non-null, and it is the object the XAML bindings reach through DataContext.
        /// </summary>
        Scenario scenario { get; set; }

        public MainWindow()
        {
            // Must run first so the controls declared in XAML exist before DataContext is assigned
            // and bindings are evaluated.
            InitializeComponent();

            // Settings builds a fresh tree on every read. Element returns the first child named
            // Scenario, and the tree below always has one. The Scenario constructor therefore
            // receives the element that carries the OverviewFinishMessage and TaskCompleteMessage
            // attributes and the Pages list.
            scenario = new Scenario(Settings.Element("Scenario"));
            // Exit takes no arguments. The lambda captures this window, so whichever code raises
            // Exit closes it.
            scenario.Exit += () => this.Close();
            // Assigned after the Exit handler is attached, so the scenario is fully wired before
            // bindings start reading from it.
            this.DataContext = scenario;
        }

        /// <summary>
        /// Sender and event arguments are ignored. Whether going home is allowed is not checked
        /// here, even though the XML marks Home with CanGo False on pages 1, 7 and 9.
        /// </summary>
        private void OnGoHome(object sender, RoutedEventArgs e)
        {
            scenario.GoHome();
        }

        /// <summary>
        /// The XML marks Prev with CanGo False on pages 1, 3, 5, 7, 8 and 9. This handler makes no
        /// such check itself and leaves it to the scenario.
        /// </summary>
        private void OnGoPrev(object sender, RoutedEventArgs e)
        {
            scenario.GoPrev();
        }

        /// <summary>
        /// Next has CanGo True on all nine pages in the XML. On page 9 its label is 終了 instead of
        /// 次へ, so this same handler serves the final step.
        /// </summary>
        private void OnGoNext(object sender, RoutedEventArgs e)
        {
            scenario.GoNext();
        }

        /// <summary>
        /// Expression-bodied, so every read allocates a new tree; the constructor reads it once.
        /// Pages holds nine entries numbered 1 to 9. Each is named by a full type name from
        /// SVIUpdate.M and carries Summary, Hint, HasTask and a TransitionState giving a label and
        /// CanGo flag for Home, Prev and Next. PowerConfirmationPage entries add Target Off or On.
        /// Page 5 adds a ModeSet: five-digit Mode strings per BoardName, with SVI-03 and SVI-05
        /// sharing 11100, and five update Panels. HasTask is False only on pages 1, 3 and 9.
        /// </summary>
        private static XElement Settings => new XElement("Settings",
                new XElement("Scenario", new XAttribute("OverviewFinishMessage", "終了"), new XAttribute("TaskCompleteMessage", "完了"),
                    new XElement("Pages", new XElement("SVIUpdate.M.NavigationPage", new XAttribute("No", "1"), new XAttribute("Summary", "ようこそ"), new XAttribute("Hint", ""), new XAttribute("HasTask", "False"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.PowerConfirmationPage", new XAttribute("No", "2"), new XAttribute("Summary", "電源OFF"), new XAttribute("Hint", "SVIボードの電源をOFFにしてください"), new XAttribute("HasTask", "True"), new XAttribute("Target", "Off"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.NavigationPage", new XAttribute("No", "3"), new XAttribute("Summary", "ディップスイッチ設定"), new XAttribute("HasTask", "False"), new XAttribute("Hint", ""),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.PowerConfirmationPage", new XAttribute("No", "4"), new XAttribute("Summary", "電源ON"), new XAttribute("Hint", "SVIボードの電源をONにしてください"), new XAttribute("HasTask", "True"), new XAttribute("Target", "On"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.ModeSelectionPage", new XAttribute("No", "5"), new XAttribute("Summary", "モード選択"), new XAttribute("Hint", "パネルからモードを選択してください"), new XAttribute("HasTask", "True"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True"))),
                            new XElement("ModeSet", 
                                new XElement("Set", new XAttribute("BoardName", "SVI-??"), new XAttribute("Mode", "00000")),
                                new XElement("Set", new XAttribute("BoardName", "SVI-03"), new XAttribute("Mode", "11100")),
                                new XElement("Set", new XAttribute("BoardName", "SVI-04"), new XAttribute("Mode", "11000")),
                                new XElement("Set", new XAttribute("BoardName", "SVI-05"), new XAttribute("Mode", "11100")),
                                new XElement("Set", new XAttribute("BoardName", "SVI-06"), new XAttribute("Mode", "11110")),
                                new XElement("Panel", new XAttribute("UpdateTarget", "Firmware"), new XAttribute("Text", "ファームウェア アップデート")),
                                new XElement("Panel", new XAttribute("UpdateTarget", "Fpga"), new XAttribute("Text", "FPGA アップデート")),
                                new XElement("Panel", new XAttribute("UpdateTarget", "Pll"), new XAttribute("Text", "PLL アップデート")),
                                new XElement("Panel", new XAttribute("UpdateTarget", "FX3"), new XAttribute("Text", "FX3 アップデート")),
                                new XElement("Panel", new XAttribute("UpdateTarget", "Relocation"), new XAttribute("Text", "動的再配置 アップデート")))),
                        new XElement("SVIUpdate.M.FileSelectionPage", new XAttribute("No", "6"), new XAttribute("Summary", "ファイル選択"), new XAttribute("Hint", "有効なファイルを選択してください"), new XAttribute("HasTask", "True"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.UpdateProgressPage", new XAttribute("No", "7"), new XAttribute("Summary", "更新"), new XAttribute("Hint", "アップデートが完了するまで しばらくお待ち下さい..."), new XAttribute("HasTask", "True"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.PowerConfirmationPage", new XAttribute("No", "8"), new XAttribute("Summary", "電源OFF"), new XAttribute("Hint", "SVIボードの電源をOFFにしてください"), new XAttribute("HasTask", "True"), new XAttribute("Target", "Off"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True")))),
                        new XElement("SVIUpdate.M.NavigationPage", new XAttribute("No", "9"), new XAttribute("Summary", "ディップスイッチ設定"), new XAttribute("Hint", ""), new XAttribute("HasTask", "False"),
                            new XElement("TransitionState", 
                                new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "False")),
                                new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "終了"), new XAttribute("CanGo", "True")))))));
    }
}
