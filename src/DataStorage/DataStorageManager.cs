/*
 * Saves, loads and deletes the team roster data in one file inside a storage container on a chosen
 * XNA storage device. SelectCommonStorageDevice opens the device selector. Its callback stores the
 * device and loads the teams at once. A failure along the way puts up a confirmation box whose
 * Accepted handler calls SelectCommonStorageDevice again, so the prompt comes back until a device
 * works. SaveTeamData opens the container asynchronously and writes in its callback, while
 * LoadTeamData and ResetTeamsToDefault block until the container opens. Team data always goes
 * through Program.teamManager, and the device is read through Program.dataStorageManager, so that
 * static must hold this instance.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;

namespace HockeyAction.DataStorage
{
    public class DataStorageManager
    {
        /// <summary>
        /// The container name and file name together locate the save; changing either makes earlier
        /// saves invisible to LoadTeamData and ResetTeamsToDefault.
        /// </summary>
        private const string TEAM_DATA_CONTAINER = "HockeyAction-Teams";
        private const string FILE_NAME = "hockeyTeams.sav";
        
        /// <summary>
        /// Null until the selector returns a device, and set back to null after a storage failure;
        /// SelectCommonStorageDevice treats null or a disconnected device as a reason to ask again.
        /// </summary>
        public StorageDevice commonStorageDevice;
        public ScreenManager screenManager;

        /// <summary>
        /// The device starts unset, so nothing can be saved or loaded until
        /// SelectCommonStorageDevice has completed.
        /// </summary>
        public DataStorageManager(ScreenManager screenManager)
        {
            this.screenManager = screenManager;
            commonStorageDevice = null;
        }

        /// <summary>
        /// Starts the container open and returns at once; the writing happens later in
        /// SaveTeamDataToFile. With no device selected, the call on the null field throws, which
        /// sends control to the catch and the device prompt.
        /// </summary>
        public void SaveTeamData()
        {
            try
            {
                Program.dataStorageManager.commonStorageDevice.BeginOpenContainer(TEAM_DATA_CONTAINER, SaveTeamDataToFile, null);
            }
            catch (Exception e)
            {
                string error = e.Message;
                Program.dataStorageManager.commonStorageDevice = null;
                // Accepting the box calls SelectCommonStorageDevice, which opens the selector
                // again because the device was just cleared.
                MessageBoxScreen confirmStorageDeviceMessageBox = new MessageBoxScreen(Resources.ConfirmSelectStorageDevice);
                confirmStorageDeviceMessageBox.Accepted += ConfirmStorageDeviceSelection;
                screenManager.AddScreen(confirmStorageDeviceMessageBox, null);
            }
        }

        /// <summary>
        /// Runs as the open-container callback. The file is a flat stream with no header or counts,
        /// and the field order here must match LoadTeamData. For each team, LoadTeamData reads back
        /// two strings, then one Int32 per goalie, two bytes per defence line, three bytes per
        /// forward line, and for each player an Int32, two strings and a byte. It loops over the
        /// array lengths it finds, so the team, line and player array sizes must be the same at
        /// save and at load.
        /// </summary>
        private void SaveTeamDataToFile(IAsyncResult result)
        {
            StorageContainer container = null;
            try
            {
                // EndOpenContainer raises any error from the open. If it throws, the device is
                // cleared and the user is asked to pick one again before anything is written.
                container = Program.dataStorageManager.commonStorageDevice.EndOpenContainer(result);
            }
            catch (Exception e)
            {
                string error = e.Message;
                Program.dataStorageManager.commonStorageDevice = null;
                if (container != null)
                {
                    container.Dispose();
                }
                MessageBoxScreen confirmStorageDeviceMessageBox = new MessageBoxScreen(Resources.ConfirmSelectStorageDevice);
                confirmStorageDeviceMessageBox.Accepted += ConfirmStorageDeviceSelection;
                screenManager.AddScreen(confirmStorageDeviceMessageBox, null);
                return;
            }

            Stream stream = null;
            BinaryWriter writer = null;

            try
            {
                // The existing save is removed before CreateFile so the new file is written from
                // scratch.
                if (container.FileExists(FILE_NAME))
                {
                    container.DeleteFile(FILE_NAME);
                }
                stream = container.CreateFile(FILE_NAME);
                writer = new BinaryWriter(stream);

                // Teams are written in array order, and a load assigns them back to the same
                // indexes.
                for (int hockeyTeamIterator = 0; hockeyTeamIterator < Program.teamManager.hockeyTeams.Length; hockeyTeamIterator++)
                {
                    HockeyTeam team = Program.teamManager.hockeyTeams[hockeyTeamIterator];
                    writer.Write(team.teamName);
                    writer.Write(team.teamAbbreviation);

                    for (int goaliesIterator = 0; goaliesIterator < team.goalies.Length; goaliesIterator++)
                    {
                        writer.Write(team.goalies[goaliesIterator]);
                    }

                    for (int defenceLinesIterator = 0; defenceLinesIterator < team.defenceLines.Length; defenceLinesIterator++)
                    {
                        writer.Write(team.defenceLines[defenceLinesIterator].leftDefence);
                        writer.Write(team.defenceLines[defenceLinesIterator].rightDefence);
                    }

                    for (int forwardLinesIterator = 0; forwardLinesIterator < team.forwardLines.Length; forwardLinesIterator++)
                    {
                        writer.Write(team.forwardLines[forwardLinesIterator].leftForward);
                        writer.Write(team.forwardLines[forwardLinesIterator].center);
                        writer.Write(team.forwardLines[forwardLinesIterator].rightForward);
                    }

                    for (int playerIterator = 0; playerIterator < team.players.Length; playerIterator++)
                    {
                        writer.Write(team.players[playerIterator].number);
                        writer.Write(team.players[playerIterator].firstName);
                        writer.Write(team.players[playerIterator].lastName);
                        writer.Write(team.players[playerIterator].position);
                    }
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
                // Nothing was saved, so the success box below is not shown (finally still runs).
                return;
            }
            finally
            {
                // The writer is closed before the stream so anything it still holds reaches the
                // stream first; the container is disposed last.
                try
                {
                    if (writer != null)
                        writer.Close();

                    if (stream != null)
                        stream.Close();

                    if (container != null)
                        container.Dispose();
                }
                catch (Exception e)
                {
                    // Clearing the device here is what the later null check uses to hold back the
                    // success box, and it makes the next save attempt throw and show the device
                    // prompt.
                    Program.dataStorageManager.commonStorageDevice = null;
                    if (container != null)
                    {
                        container.Dispose();
                    }
                    string error = e.Message;
                }
            }

            // A close that failed dropped the device above, so the file may be incomplete.
            if (Program.dataStorageManager.commonStorageDevice == null)
                return;


            // This message box is reached only when every write and the close above succeeded.
            MessageBoxScreen successfulSaveMessageBox = new MessageBoxScreen(Resources.SaveWasSuccessfull, false);
            screenManager.AddScreen(successfulSaveMessageBox, null);
        }

        /// <summary>
        /// Blocks the calling thread until the container opens, then overwrites fields of the team
        /// objects already in Program.teamManager. If no save file exists, the teams keep their
        /// current values. All errors are swallowed: with no device nothing loads, and a read that
        /// fails partway leaves the teams read so far with loaded values and the rest unchanged.
        /// </summary>
        public void LoadTeamData()
        {
            Stream stream = null;
            BinaryReader reader = null;

            //Attempt to read data only if the save data exists
            StorageContainer container = null;
            try
            {
                // With no callback passed, waiting on the handle is what ensures the open has
                // finished before EndOpenContainer is called.
                IAsyncResult waitResult = Program.dataStorageManager.commonStorageDevice.BeginOpenContainer(TEAM_DATA_CONTAINER, null, null);
                waitResult.AsyncWaitHandle.WaitOne();
                container = Program.dataStorageManager.commonStorageDevice.EndOpenContainer(waitResult);
                waitResult.AsyncWaitHandle.Close();

                if (container.FileExists(FILE_NAME))
                {
                    stream = container.OpenFile(FILE_NAME, FileMode.Open);
                    reader = new BinaryReader(stream);

                    // Reads exactly as many teams as Program.teamManager already holds. Extra
                    // bytes in the file are ignored, and a shorter file ends in an exception
                    // caught below.
                    for (int hockeyTeamIterator = 0; hockeyTeamIterator < Program.teamManager.hockeyTeams.Length; hockeyTeamIterator++)
                    {
                        HockeyTeam team = Program.teamManager.hockeyTeams[hockeyTeamIterator];
                        team.teamName = reader.ReadString();
                        team.teamAbbreviation = reader.ReadString();

                        for (int goaliesIterator = 0; goaliesIterator < team.goalies.Length; goaliesIterator++)
                        {
                            team.goalies[goaliesIterator] = reader.ReadInt32();
                        }

                        for (int defenceLinesIterator = 0; defenceLinesIterator < team.defenceLines.Length; defenceLinesIterator++)
                        {
                            team.defenceLines[defenceLinesIterator].leftDefence = reader.ReadByte();
                            team.defenceLines[defenceLinesIterator].rightDefence = reader.ReadByte();
                        }

                        for(int forwardLinesIterator = 0; forwardLinesIterator < team.forwardLines.Length; forwardLinesIterator++)
                        {
                            team.forwardLines[forwardLinesIterator].leftForward = reader.ReadByte();
                            team.forwardLines[forwardLinesIterator].center = reader.ReadByte();
                            team.forwardLines[forwardLinesIterator].rightForward = reader.ReadByte();
                        }

                        for (int playerIterator = 0; playerIterator < team.players.Length; playerIterator++)
                        {
                            team.players[playerIterator].number = reader.ReadInt32();
                            team.players[playerIterator].firstName = reader.ReadString();
                            team.players[playerIterator].lastName = reader.ReadString();
                            team.players[playerIterator].position = reader.ReadByte();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                string error = e.Message;
            }
            finally
            {
                try
                {
                    if (reader != null)
                        reader.Close();

                    if (stream != null)
                        stream.Close();

                    if (container != null)
                        container.Dispose();
                }
                catch (Exception e)
                {
                    string error = e.Message;
                }
            }
        }

        /// <summary>
        /// Deletes the save file, then replaces Program.teamManager with a fresh HockeyTeamManager
        /// built from game content, even if the device was missing or the delete failed. A screen
        /// that kept an earlier HockeyTeam reference, as EditLinesScreen does, still holds that
        /// earlier object afterwards.
        /// </summary>
        public void ResetTeamsToDefault()
        {
            StorageContainer container = null;

            try
            {
                IAsyncResult waitResult = Program.dataStorageManager.commonStorageDevice.BeginOpenContainer(TEAM_DATA_CONTAINER, null, null);
                waitResult.AsyncWaitHandle.WaitOne();
                container = Program.dataStorageManager.commonStorageDevice.EndOpenContainer(waitResult);
                waitResult.AsyncWaitHandle.Close();

                if (container.FileExists(FILE_NAME))
                {
                    container.DeleteFile(FILE_NAME);
                }
            }
            catch (Exception e)
            {
                string error = e.Message;
            }
            finally
            {
                // The container is released whether or not the delete succeeded, before the team
                // manager is rebuilt.
                if (container != null)
                {
                    container.Dispose();
                }
            }

            Program.teamManager = new HockeyTeamManager(screenManager.Game.Content);
        }

        /// <summary>
        /// Does nothing when a connected device is already set, so repeated calls do not reopen the
        /// selector. It also does nothing while the Guide is showing, because the selector cannot
        /// open then, and it does not try again later.
        /// </summary>
        public void SelectCommonStorageDevice()
        {
            if (commonStorageDevice == null || !commonStorageDevice.IsConnected)
            {
                if (!Guide.IsVisible)
                {
                    try
                    {
                        AsyncCallback callbackSetCommonStorage = SetCommonStorageDevice;
                        // The selector runs asynchronously, and SetCommonStorageDevice receives
                        // its result.
                        StorageDevice.BeginShowSelector(callbackSetCommonStorage, null);
                    }
                    catch (Exception e)
                    {
                        string error = e.Message;
                        commonStorageDevice = null;
                        MessageBoxScreen confirmStorageDeviceMessageBox = new MessageBoxScreen(Resources.ConfirmSelectStorageDevice);
                        confirmStorageDeviceMessageBox.Accepted += ConfirmStorageDeviceSelection;
                        screenManager.AddScreen(confirmStorageDeviceMessageBox, null);
                    }
                }
            }
        }

        private void SetCommonStorageDevice(IAsyncResult result)
        {
            try
            {
                // Loading right after the device is chosen means saved teams replace the content
                // defaults as soon as storage is available. LoadTeamData blocks until its
                // container opens.
                commonStorageDevice = StorageDevice.EndShowSelector(result);
                LoadTeamData();
            }
            catch (Exception e)
            {
                string error = e.Message;
                commonStorageDevice = null;
                MessageBoxScreen confirmStorageDeviceMessageBox = new MessageBoxScreen(Resources.ConfirmSelectStorageDevice);
                confirmStorageDeviceMessageBox.Accepted += ConfirmStorageDeviceSelection;
                screenManager.AddScreen(confirmStorageDeviceMessageBox, null);
            }
        }

        /// <summary>
        /// Adapts the message box's Accepted event signature to SelectCommonStorageDevice; the
        /// sender and arguments are not used.
        /// </summary>
        private void ConfirmStorageDeviceSelection(object sender, PlayerIndexEventArgs e)
        {
            SelectCommonStorageDevice();
        }
    }
}
