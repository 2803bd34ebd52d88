using EW;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Services_NAudio;
using GalaSoft.MvvmLight.Messaging;
using Model;
using NAudio.CoreAudioApi;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Media;

namespace EW_Server.Services.SoundcardServices
{
    /// <summary>
    /// Provides access to Source soundcards available on the computer.
    /// For the "None" option, id_MMDevice = default,
    /// name_MMDevice = None, sCardName = None,
    /// sCardInterface = None, @"{None}".
    ///
    /// "None" gets the default Windows soundcard.
    /// </summary>
    public class SoundcardsAvailableDataService
    {
        public SoundcardsAvailableDataService()
        {

        }
        /// <summary>
        /// The completion message is sent on success and also on an AggregateException, so
        /// listeners are not left waiting. Any other exception propagates without it.
        /// </summary>
        public ObservableCollection<Soundcard> GetAvailableSoundcards(DataFlow dataFlow)
        {
            ObservableCollection<Soundcard> availableCards = new ObservableCollection<Soundcard>();
            SoundcardsAvailableTaskCompletedMessage message = new SoundcardsAvailableTaskCompletedMessage(true);

            List<Soundcard> ASIO_Soundcards = new List<Soundcard>();
            List<Soundcard> NAudio_Soundcards = new List<Soundcard>();

            try
            {
                // *** Available soundcards must be get and built on the main UI thread for the list of soundcards to be populated in
                // *** the SoundcardService new Soundcard(true) // Cannot create a DependencyObject
                availableCards.Add(new Soundcard(true));        // the none item is always first

                // ASIO soundcards
                for (int i = 0; i < ASIO_Soundcards.Count; i++)
                {
                   availableCards.Add( ASIO_Soundcards[i] );
                }

                // NAudio_Soundcards
                NAudioGetDevicesService nads = new NAudioGetDevicesService();
                NAudio_Soundcards = nads.GetNAudioSoundcard(dataFlow);

                for ( int i = 0;  i < NAudio_Soundcards.Count; i++ ) 
                {
                    availableCards.Add(NAudio_Soundcards[i]);
                }

                // *** Send a message that work is complete
                Messenger.Default.Send(message);

            }
            catch (AggregateException _agg)
            {//update the interface
                // On failure the cards gathered so far are still returned, with the None item at
                // index 0.
                Messenger.Default.Send(message);
                _agg = _agg.Flatten();//weed out redundant exceptions
            }

            return availableCards;
        }
    }
}
