namespace TalnoTo.App.Projects
{
    using System;
    using System.IO;
    using Models;

    /// <summary>
    /// Projekt załadowany do podglądu (bez jeszcze zastosowania do aplikacji).
    /// Gdy ProjectInfo jest null – projekt ze zbioru uszkodzony i z Error opis błędu.
    /// </summary>
    public class LoadedProject
    {
        private String      folder;
        private ProjectInfo info;
        private String      error;

        /// <summary>Katalog projektu.</summary>
        public String Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        /// <summary>Definicja projektu; null gdy nie udało się jej wczytać.</summary>
        public ProjectInfo Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>Komunikat błędu dla uszkodzonego projektu.</summary>
        public String Error
        {
            get { return error; }
            set { error = value; }
        }

        /// <summary>Czy projekt poprawnie się załadował.</summary>
        public Boolean IsAvailable
        {
            // Availability depends only on Info, so an Error text alone does not mark the project
            // as broken.
            get { return Info != null; }
        }

        /// <summary>Nazwa do wyświetlenia.</summary>
        public String DisplayName
        {
            // Trailing separators are trimmed first because Path.GetFileName returns an empty
            // string for a path ending in a separator, so "C:\p\Proj\" shows as "Proj".
            get { return Info != null ? Info.Name : Path.GetFileName(Folder.TrimEnd('\\', '/')); }
        }
    }
}
