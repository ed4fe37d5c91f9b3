/*
 * Backs a dialog for choosing a PDM vault view. The constructor looks up the vault once, records
 * whether one was found, and lists its views. SelectedVaultView holds the choice. AcceptWindow
 * sets ApplyChanges before closing, so the caller can tell it apart from CloseWindow.
 */
using PrivaLor.SolidWorks.PDM;
using PrivaLor.WpfHelper;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class PdmVaultViewsWindowViewModel : ViewModelBase
    {
        public PdmVaultViewsWindowViewModel()
        {
            var vault = PdmVault.GetPdmVault();

            PdmInstalled = vault != null;

            // Left null when no vault is found.
            VaultViews = vault?.GetVaultViews(false);
        }

        public bool PdmInstalled { get; }

        private PdmVaultViewInfo _selectedVaultView;
        public PdmVaultViewInfo SelectedVaultView
        {
            get
            {
                return _selectedVaultView;
            }
            set
            {
                SetProperty(ref _selectedVaultView, value);
            }
        }

        public List<PdmVaultViewInfo> VaultViews { get; }

        /// <summary>
        /// Stays false unless AcceptWindow closed the window.
        /// </summary>
        public bool ApplyChanges { get; private set; }

        private ICommand _closeWindow;

        public ICommand CloseWindow
        {
            get
            {
                return _closeWindow ?? (_closeWindow = new RelayCommand<Window>(window =>
                {
                    window.Close();
                }));
            }
        }

        private ICommand _acceptWindow;

        public ICommand AcceptWindow
        {
            get
            {
                return _acceptWindow ?? (_acceptWindow = new RelayCommand<Window>(window =>
                {
                    ApplyChanges = true;
                    window.Close();
                }));
            }
        }
    }
}
