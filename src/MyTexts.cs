/*
 * Holds each user-visible label and error message in English and Italian, as one small table per
 * text. The window code picks the string for the chosen language by name, and the same key always
 * appears in every table.
 */
using System.Collections.Generic;

namespace LibraryLanguages
{
    /// <summary>
    /// The window's texts, each table keyed by the language names that Preferences offers.
    /// </summary>
    public static class MyTexts
    {
        /// <summary>
        /// Every table gets exactly the two keys "English" and "Italiano". Reading any other name
        /// through the indexer throws KeyNotFoundException.
        /// </summary>
        static Dictionary<string, string> Texts(string english, string italiano) =>
            new Dictionary<string, string> { { "English", english }, { "Italiano", italiano } };

        public static readonly Dictionary<string, string> Export = Texts("Export", "Esporta");
        public static readonly Dictionary<string, string> Open = Texts("Open", "Apri");
        public static readonly Dictionary<string, string> FileName = Texts("Cut file", "File di taglio");
        public static readonly Dictionary<string, string> LaserParameter = Texts("Laser parameters", "Parametri laser");
        public static readonly Dictionary<string, string> Step = Texts("Step", "Passo");
        public static readonly Dictionary<string, string> MediaWidth = Texts("Media width", "Larghezza supporto");
        public static readonly Dictionary<string, string> WorkingMode = Texts("Working mode", "Modalità di lavoro");
        public static readonly Dictionary<string, string> CopiesToDo = Texts("Copies to do", "Copie da fare");
        public static readonly Dictionary<string, string> CodeType = Texts("Code type", "Tipo di codice");
        /// <summary>
        /// In the tests' alert output, this text appears as the informative part after a field's
        /// empty message, for example "Il passo è vuoto | Errore".
        /// </summary>
        public static readonly Dictionary<string, string> Error = Texts("Error", "Errore");
        /// <summary>
        /// There is one message per required field. The tests show that only the first empty field,
        /// in form order, is reported.
        /// </summary>
        public static readonly Dictionary<string, string> EmptyCutFile = Texts("The cut file is empty", "Il file di taglio è vuoto");
        public static readonly Dictionary<string, string> EmptyLaserParam = Texts("The laser parameters are empty", "I parametri laser sono vuoti");
        public static readonly Dictionary<string, string> EmptyStep = Texts("The step is empty", "Il passo è vuoto");
        public static readonly Dictionary<string, string> EmptyMediaWidth = Texts("The media width is empty", "La larghezza supporto è vuota");
        public static readonly Dictionary<string, string> EmptyWorkingMode = Texts("No working mode is chosen", "Nessuna modalità di lavoro scelta");
        public static readonly Dictionary<string, string> EmptyCopiesToDo = Texts("The copies to do are empty", "Le copie da fare sono vuote");
    }
}
