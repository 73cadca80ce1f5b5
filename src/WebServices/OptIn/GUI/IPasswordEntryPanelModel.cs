using System;

namespace IXVEVO.WebServices.OptIn.GUI
{
    public interface IPasswordEntryPanelModel
    {
        /// <summary>
        /// Holds the prepared form; apply UndoPreparedPasswordConverter to recover the original
        /// password.
        /// </summary>
        string PreparedPassword { get; set; }

        void DisplayPasswordCharacters(bool isChecked);

        bool IsDisplayCharactersChecked { get; }

        /// <summary>
        /// The conversion from prepared password to original password.
        /// </summary>
        Func<string,string> UndoPreparedPasswordConverter { get; set;}
    }
}
