/*
 * Handles the form's product registration and licensing state, plus a few toolbar and connection
 * handlers. set_version reads licence values and a cached bitness from the registry, verifies an
 * activated key online through get_registration, and then puts the form into one of three states
 * by _PGregistrationid: -1 unverified, 0 trial, or positive for activated.
 * BTregistrationProcess_Click loads the stored registration and the country and state lists into
 * the registration tabs. There, CBeulaAgree and the enable_license/enable_registration pair switch
 * between signing the EULA and editing details. upload_registration sends the edited fields,
 * writes the reply to the registry and calls set_version again to refresh the form. Every remote
 * call is begun asynchronously and then polled with Thread.Sleep while a progress bar cycles.
 */
namespace ExcelDBTools
{
    using ExcelDBTools.SeltevanRegistration;
    using RalroRo;
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.ServiceModel.Description;
    using System.Threading;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Tests the currently selected connection; nothing happens while _selectedConnection is
        /// null.
        /// </summary>
        private void BTtestflatfileconnections_Click(object sender, EventArgs e)
        {
            if (_selectedConnection != null)
            {
                testDataConnection(_selectedConnection);
            }
        }
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate runs pending control validation before SaveChanges persists the edits.
                // Mono's Validate does nothing, so the grids end their edits themselves.
                Validate();
                DGVconnections.EndEdit();
                DGVexcelMacros.EndEdit();
                // SaveChanges runs only after both EndEdit calls, so a cell still in edit mode is
                // committed first. The properties group box is hidden only when the save did not
                // throw.
                _db.SaveChanges();
                DGVconnections.Refresh();
                GBconnectionproperties.Visible = false;
            }
            catch (Exception exception)
            {
                // Any failure in validation or saving goes to BelmeTo.error_handler with a stack
                // trace, and the group box stays visible.
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), TMErrorTimer);
            }
        }
        private void connectionsBindingNavigator_Enter(object sender, EventArgs e)
        {
            // Clears the status text whenever the binding navigator gets focus, so a message left
            // by an earlier action does not stay shown.
            toolStripStatusLabel1.Text = "";
        }
        /// <summary>
        /// Switches CausesValidation on every registration input together. With false, WinForms
        /// does not raise Validating as focus moves among these fields, so they can be left without
        /// field errors blocking. setRegistrationTabes turns validation back on.
        /// </summary>
        private void changeValidation(bool validate)
        {
            TBpostal.CausesValidation = validate;
            TBexiskey.CausesValidation = validate;
            TBcompany.CausesValidation = validate;
            CMBcountry.CausesValidation = validate;
            TBaddress1.CausesValidation = validate;
            TBaddress2.CausesValidation = validate;
            TBcity.CausesValidation = validate;
            CMBstate.CausesValidation = validate;
            TBfirstname.CausesValidation = validate;
            TBlastname.CausesValidation = validate;
            TBphone1.CausesValidation = validate;
            TBemail.CausesValidation = validate;
            TBemail2.CausesValidation = validate;
        }

        private void BTcancelRegistration_Click(object sender, EventArgs e)
        {
            // The tabs are hidden first, then validation is turned off and errorProvider1 cleared,
            // so cancelling leaves no error icons on the hidden fields.
            TBregistration.Visible = false;
            changeValidation(false);
            errorProvider1.Clear();
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Escape counts as Cancel from anywhere on the form. Returning true consumes the key, so
        /// child controls never see it. Setting DialogResult closes the form only when it was shown
        /// as a dialog.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Returns true when a directory directly under path has "OFFICE" in its upper-cased name
        /// and holds EXCEL.EXE somewhere below it. Only the first level is filtered by name, and
        /// the file search inside a matching folder is recursive. For example, a child folder "MY
        /// OFFICE" with EXCEL.EXE two levels down gives true, while a child "Tools" is never
        /// searched.
        /// </summary>
        public bool doesExcelExistHere(string path)
        {
            try
            {
                string[] directories = System.IO.Directory.GetDirectories(path);
                foreach (string s in directories)
                {
                    if (s.ToUpper().Contains("OFFICE"))
                    {
                        string[] files = System.IO.Directory.GetFiles(s, "EXCEL.EXE", System.IO.SearchOption.AllDirectories);
                        if (files.Count() > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as an access error inside one folder, ends the whole search.
                // It is logged and false is returned, even if a later folder would have matched.
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), TMErrorTimer);
                return false;
            }
        }

        public void update_do_not_show(bool show, string registryEntry)
        {
            try
            {
                // The registry value is "1" or "0". Only _seltevan8 also updates the in-memory
                // flag, while _seltevan9 is stored only.
                registry.write_registry_value("", registryEntry, show ? "1" : "0", true);
                // Any other registryEntry name is still written to the registry but changes no
                // field.
                switch (registryEntry)
                {
                    case "_seltevan9":
                        break;

                    case "_seltevan8":
                        _PGdisplayIntroductionScreen = show ? 1 : 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), TMErrorTimer);
            }
        }

        /// <summary>
        /// Rebuilds the licence state from the registry on every call, so it serves both at startup
        /// and after upload_registration writes new values. Expiry, id, key, attempts and display
        /// flags are read first. Bitness and the shared database are settled next, then an
        /// activated key is checked online, and only at the end is _PGregistrationid mapped to the
        /// labels, buttons and tabs.
        /// </summary>
        public void set_version()
        {
            string str;
            string expire;
            int i;
            try
            {
                str = "";                
                expire = registry.read_registry_value("", "_seltevan3", "NONE", true);
                // "NONE" means the key is absent and "NOREG" is also treated as unset. In that
                // case the expiry is seeded in the registry and read back into _PGexpirationDate.
                if ((expire == "NONE") || (expire == "NOREG"))
                {
                    if (_MachineProductUsage != null)
                    {
                        if (_MachineProductUsage.expirationDate != null)
                        {
                            registry.write_registry_value("", "_seltevan3", _MachineProductUsage.expirationDate.ToString(), true);
                        }
                        else
                        {
                            // Without a usage record, or without a date on it, the trial runs 14
                            // days from the current time.
                            registry.write_registry_value("", "_seltevan3", System.DateTime.Now.AddDays(14).ToString(), true);

                        }
                       
                    }
                    else
                    {
                        registry.write_registry_value("", "_seltevan3", System.DateTime.Now.AddDays(14).ToString(), true);

                    }
                    // The now-plus-14 default passed here is used if the value is still missing
                    // after the write.
                    _PGexpirationDate = Convert.ToDateTime(registry.read_registry_value("", "_seltevan3", DateTime.Now.AddDays(14).ToString(), true));
                }
                else
                {
                    _PGexpirationDate = Convert.ToDateTime(expire);
                }
                // Registration id 0 means trial. These Convert calls throw on non-numeric text,
                // and the outer catch then leaves id 0.
                _PGregistrationid = Convert.ToInt32(registry.read_registry_value("", "_seltevan1", "0", true));
                _PGexiskey = registry.read_registry_value("", "_seltevan2", "", true);
                _PGattempts = Convert.ToInt16(registry.read_registry_value("", "_seltevan4", "0", true));                
                str = registry.read_registry_value("", "_seltevan7", "", false);                
                // Both display flags default to 1 when unset. update_do_not_show later rewrites
                // _seltevan8 and the in-memory flag.
                _PGdisplayIntroductionScreen = Convert.ToInt16(registry.read_registry_value("", "_seltevan8", "1", true));
                _PGdisplaywarningcloseExcel = Convert.ToInt16(registry.read_registry_value("", "_seltevan9", "1", true));                

                // The detected bitness is cached in _seltevan7 as "True"/"False" after the first
                // run. Only an empty value triggers detection again, and any stored text other
                // than "True" means 64-bit.
                if (string.IsNullOrEmpty(str))
                {
                    // On a 32-bit operating system no registry probe is made and 32-bit is chosen
                    // directly.
                    if (!Environment.Is64BitOperatingSystem)
                    {
                        _32bitOffice = true;
                    }
                    else
                    {
                        string officeVersion, bitness;
                        str = "x86";
                        // Probes version keys "12.0" through "19.0" in order. Each non-empty value
                        // other than "NOREG" overwrites str, so the highest version that reports a
                        // bitness wins. For example, "16.0" returning "x64" with nothing later
                        // gives 64-bit. With no answers, str stays "x86" and 32-bit is chosen.
                        for (i = 12; i < 20; i++)
                        {
                            officeVersion = i.ToString().Trim() + ".0";
                            bitness = registry.ReadMicrosoftRegistryValueOutlook(officeVersion, "Bitness", "");
                            if (!(string.IsNullOrEmpty(bitness) || (bitness == "NOREG")))
                            {
                                str = bitness;
                            }
                        }

                        // Any answer other than exactly "x64" counts as 32-bit.
                        if (str == "x64")
                        {
                            _32bitOffice = false;
                        }
                        else
                        {
                            _32bitOffice = true;
                        }

                    }
                    registry.write_registry_value("", "_seltevan7", _32bitOffice.ToString(), false);
                }
                else if (str == "True")
                {
                    _32bitOffice = true;
                }
                else
                {
                    _32bitOffice = false;
                }

                // The radio buttons show the result, and the detection is also reported through
                // error_handler with no exception, stack trace or timer.
                if (_32bitOffice)
                {
                    RB32bit.Checked = true;
                    RB64bit.Checked = false;
                    BelmeTo.error_handler(string.Format("Microsoft Office 32 bit installation detected. {0} bit os.", Environment.Is64BitOperatingSystem ? "64" : "32"), null, null, null);
                }
                else
                {
                    BelmeTo.error_handler(string.Format("Microsoft Office 64 bit installation detected. 64 bit os."), null, null, null);
                    RB64bit.Checked = true;
                    RB32bit.Checked = false;
                }              

                // The shared database path in _seltevan5 is used only when _seltevan6 is "1" and
                // the file still exists. upload_registration writes that flag from the granted
                // edition. Otherwise _sharedDatabase is empty before setSharedDatabaseButtons
                // runs.
                _PGsharedDatabaseAllowed = registry.read_registry_value("", "_seltevan6", "0", true);
                if (_PGsharedDatabaseAllowed == "1")
                {
                    _sharedDatabase = registry.read_registry_value("", "_seltevan5", "", true);

                    if (!File.Exists(_sharedDatabase))
                    {
                        _sharedDatabase = "";
                    }
                }
                else
                {
                    _sharedDatabase = "";
                }

                setSharedDatabaseButtons();
                // Deactivate is hidden and the signature box locked here, and the final branch
                // below enables what the resulting state needs.
                BTdeactivate.Visible = false;
                TBelectronicsignature.Enabled = false;
                // Online verification happens only for a non-zero id whose stored expiry is still
                // in the future. An expired id skips the network and is downgraded by the check
                // after this block.
                if (_PGregistrationid != 0)
                {

                    if (Convert.ToDateTime(_PGexpirationDate) > DateTime.Now)
                    {
                        this.get_registration(ref ToolStripProgressBar1);
                        // A null registration after the call counts as a failed attempt.
                        if (this.registration == null)
                        {
                            // Each failed check adds one to _PGattempts. For example, a stored 5
                            // becomes 6, the message says 14 tries remain, and 6 is written to
                            // _seltevan4. The count is written back only while it is 20 or less.
                            this._PGattempts = (short)(this._PGattempts + 1);
                            if (this._PGattempts <= 20)
                            {
                                MessageBox.Show("Unable to verify software: please make sure you have a valid internet connection.  You have: " + (20 - _PGattempts) + " tries remaining of 20.  This software will be deactivated after that.");
                                registry.write_registry_value("", "_seltevan4", this._PGattempts.ToString(), true);
                            }
                            if (this._PGattempts > 20)
                            {
                                // The 21st failure marks the product unverified, with id -1 and an
                                // expiry of yesterday, both only in memory. The expiry check below
                                // then skips it, and the final branch shows the Verify state.
                                this._PGregistrationid = -1;
                               this._PGexpirationDate = DateTime.Now.AddDays(-1.0);
                                MessageBox.Show(string.Format("Unable to verify software.  Please connect to the internet and try again.  Contact Seltevan for help at {0}", CNSTwebsite));
                            }
                        }
                        else
                        {
                            DateTime? date_expires = this.registration.date_expires;
                            DateTime now = DateTime.Now;
                            // The HasValue test is needed because GetValueOrDefault gives
                            // DateTime.MinValue for a missing date, which is always earlier than
                            // now. A registration with no expiry is therefore never treated as
                            // expired.
                            if ((date_expires.GetValueOrDefault() < now) && date_expires.HasValue)
                            {
                                MessageBox.Show(string.Format("This product key has been expired by Seltevan.  Please contact us at {0} for help", CNSTwebsite));
                                // A key expired on the server drops the install to trial. Id 0 and
                                // the server's expiry date are written to the registry, so the
                                // next start sees the same state.
                                this._PGregistrationid = 0;
                                this._PGexpirationDate = this.registration.date_expires.Value;
                                registry.write_registry_value("", "_seltevan1", "0", true);
                                registry.write_registry_value("", "_seltevan3", this._PGexpirationDate.ToString(), true);
                            }
                            // Any reply, expired or not, resets the failure count to 0 in memory
                            // and in the registry.
                            this._PGattempts = 0;
                            registry.write_registry_value("", "_seltevan4", this._PGattempts.ToString(), true);
                        }
                    }
                }
                // Catches an activated id whose expiry has passed, whether the stored date was
                // already past or came back past from the server. For example, id 42 with an
                // expiry of yesterday skips the online check and becomes 0 here, while the
                // registry still holds 42.
                if ((this._PGregistrationid > 0) && (DateTime.Now > Convert.ToDateTime(this._PGexpirationDate)))
                {
                    MessageBox.Show("This product has expired");
                    this._PGregistrationid = 0;
                }
                // The three outcomes are: -1 unverified with only the EULA tab; 0 trial with the
                // signature box enabled and the licence button hidden; any positive id activated,
                // with both tabs and the licence and deactivate buttons shown.
                if (this._PGregistrationid == -1)
                {
                    this.BTregistrationProcess.Text = "Verify";
                    this.LBwelcomemessage.Text = string.Format("{0} UNVERIFIED.  Please connect to internet and go to registration tab to verify", "Seltevan Excel DB Tools ");
                    this.setRegistrationTabes(false);
                }
                else if (this._PGregistrationid == 0)
                {
                    this.BTregistrationProcess.Text = "Activate (Register)";
                    this.LBwelcomemessage.Text = string.Format("Welcome to {0}. This is a TRIAL version. Expires on {1}.  To purchase go to: ", new object[] { "Seltevan Excel DB Tools ", this._PGexpirationDate.ToShortDateString() });
                    this.BTviewlicense.Visible = false;
                   this.TBelectronicsignature.Enabled = true;
                    this.setRegistrationTabes(false);
                }
                else
                {
                   this.setRegistrationTabes(true);
                    this.BTregistrationProcess.Text = "Update Registration or Deactivate";
                    this.BTviewlicense.Visible = true;
                   this.BTdeactivate.Visible = true;
                    this.LBwelcomemessage.Text = string.Format("Welcome to {0}. This is an activated version. For more info see:", "Seltevan Excel DB Tools ");
                }
            }
            catch (Exception exception)
            {
                // If anything above throws, the form falls back to id 0 without running the label
                // and tab updates at the end.
                this._PGregistrationid = 0;
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), this.TMErrorTimer);
            }
        }

        /// <summary>
        /// Fetches the stored registration for _PGexiskey and _PGregistrationid into
        /// this.registration. The key is encrypted with CNSTkey before sending, and the reply is
        /// decrypted with the same key. tspb animates while waiting and is reset to 0 at the end
        /// whether or not the call failed.
        /// </summary>
        public void get_registration(ref ToolStripProgressBar tspb)
        {
            try
            {
                
                SeltevanWCFclass.test_and_reset_background(ref tspb);
                // Only a non-null proxy after the reset call is used. A null one sets
                // this.registration to null.
                if (SeltevanWCFclass.proxy != null)
                {
                    IAsyncResult result = SeltevanWCFclass.proxy.BeginSeltevanWS_get_product_registration(registry.serialize_encrypt_class<string>(this._PGexiskey, CNSTkey), this._PGregistrationid, null, null);
                    this.ToolStripProgressBar1.Value = 0;
                    // Polls the async call: each pass sleeps for _timeout and moves the bar 10
                    // further, wrapping from 100 back to 0. For example, after ten passes the bar
                    // is at 100, and the eleventh sets it to 0 then 10. The calling thread waits
                    // here until the reply arrives.
                    while (!result.IsCompleted)
                    {
                        Thread.Sleep(this._timeout);
                        if (tspb.Value == 100)
                        {
                            tspb.Value = 0;
                        }
                        tspb.Value += 10;
                    }
                    dynamic selteVanResult = SeltevanWCFclass.proxy.EndSeltevanWS_get_product_registration(result);
                    this.registration = registry.deserialize_decrypt_class<seltevan_product_registration>(selteVanResult, CNSTkey);
                    
                }
                else
                {
                    this.registration = null;
                }
            }
            catch (Exception exception)
            {
                // On an exception this.registration is not changed, so a value from an earlier
                // call stays in place.
                this.toolStripStatusLabel1.Text = "Could not connect to Seltevan server: please check your inernet connection";
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), this.TMErrorTimer);
            }
            tspb.Value = 0;
        }
        private void BTregistrationProcess_Click(object sender, EventArgs e)
        {
            // The registration is loaded first because get_countries and get_states read its
            // country and state codes to preselect combo entries. The fields below are filled only
            // when a registration came back.
            this.get_registration(ref this.ToolStripProgressBar1);
            this.get_countries();
            this.get_states();
            if (this.registration != null)
            {
                this.TBcompany.Text = this.registration.company_name;
                this.TBaddress1.Text = this.registration.address1;
                this.TBaddress2.Text = this.registration.address2;
                this.TBcity.Text = this.registration.city;
                this.TBemail.Text = this.registration.email_address;
                // Both email boxes get the same address, so the two start equal.
                this.TBemail2.Text = this.registration.email_address;
                this.TBexiskey.Text = this.registration.seltevan_key;
                this.TBfirstname.Text = this.registration.first_name;
                this.TBlastname.Text = this.registration.last_name;
                this.TBphone1.Text = this.registration.phone1;
                this.TBpostal.Text = this.registration.postal;

                // read_agreement is nullable. An unsigned EULA shows only the EULA tab with the
                // details table hidden, while a signed one shows the editable details and both
                // tabs.
                if (this.registration.read_agreement.Value == false)
                {
                    this.enable_license();
                    this.setRegistrationTabes(false);
                }
                else
                {
                    this.enable_registration();
                    this.setRegistrationTabes(true);
                }
                this.TLPelectronicSignature.Visible = true;
            }
        }

        /// <summary>
        /// Rebuilds the tabs from scratch. Both pages are removed, then each is inserted at index
        /// 0, so when activated the registration page ends up first and the EULA second. The
        /// control is hidden during the change and shown again after the try block, even if a step
        /// failed.
        /// </summary>
        private void setRegistrationTabes(bool activated)
        {
            try
            {
                this.TBregistration.Invalidate();
                this.TBregistration.Visible = false;
                this.TBregistration.TabPages.Remove(this.TABeula);
                this.TBregistration.TabPages.Remove(this.TABregistration);
                if (activated)
                {
                    this.TABeula.Text = "View EULA Agreement";
                    this.TBregistration.TabPages.Insert(0, this.TABeula);
                    this.TBregistration.TabPages.Insert(0, this.TABregistration);
                    this.TBregistration.SelectedTab = this.TABregistration;
                }
                else
                {
                    this.TABeula.Text = "Sign EULA";
                    this.TBregistration.TabPages.Insert(0, this.TABeula);
                    this.TBregistration.SelectedTab = this.TABeula;
                }
                this.changeValidation(true);
            }
            catch (Exception ex)
            {
                BelmeTo.error_handler(ex.Message, ex, new StackTrace(true), this.TMErrorTimer);
            }
            this.TBregistration.Visible = true;
        }
        /// <summary>
        /// EULA-signing mode: the details table and upload button are hidden, the agree box can be
        /// ticked, and BTok starts disabled.
        /// </summary>
        private void enable_license()
        {
            this.BTupload.Visible = false;
            this.TableMain.Visible = false;
            this.CBeulaAgree.Enabled = true;
            this.BTok.Enabled = false;
            this.BTviewlicense.Visible = false;
        }

        /// <summary>
        /// Details mode after the EULA is accepted. It reads this.registration, so it runs only
        /// once a registration is loaded. Setting CBeulaAgree.Checked to true when it is already
        /// checked raises no CheckedChanged, so calling this from that handler does not loop.
        /// </summary>
        private void enable_registration()
        {
            this.TableMain.Visible = true;
            this.CBeulaAgree.Enabled = false;
            this.CBeulaAgree.Checked = true;
            this.BTok.Enabled = false;
            this.BTupload.Visible = true;
            this.TBelectronicsignature.Text = this.registration.electronic_signature;
        }
        
        /// <summary>
        /// Reloads the US state list into both states and CMBstate. It selects the entry whose
        /// state_abbrev matches this.registration.state_code.
        /// </summary>
        private void get_states()
        {
            try
            {
                SeltevanWCFclass.test_and_reset_proxy();
                IAsyncResult result = SeltevanWCFclass.proxy.BeginSeltevanWS_Get_us_states(null, null);
                this.ToolStripProgressBar1.Value = 0;
                while (!result.IsCompleted)
                {
                    Thread.Sleep(this._timeout);
                    if (this.ToolStripProgressBar1.Value == 100)
                    {
                        this.ToolStripProgressBar1.Value = 0;
                    }
                    this.ToolStripProgressBar1.Value += 10;
                }
                ExcelDBTools.SeltevanRegistration.us_state[] stateArray = SeltevanWCFclass.proxy.EndSeltevanWS_Get_us_states(result);
                // The list and the combo are cleared before filling, so repeated clicks do not
                // duplicate entries.
                this.states.Clear();
                this.CMBstate.Items.Clear();
                foreach (ExcelDBTools.SeltevanRegistration.us_state state in stateArray)
                {
                    this.states.Add(state);
                    this.CMBstate.Items.Add(state);
                    if (state.state_abbrev == this.registration.state_code)
                    {
                        // The item just added sits at Count - 1. If several match, the last one
                        // stays selected.
                        this.CMBstate.SelectedIndex = this.CMBstate.Items.Count - 1;
                    }
                }
                // An empty list disables the combo, and upload_registration then sees no selection
                // and sends an empty state code.
                if (this.CMBstate.Items.Count > 0)
                {
                    this.CMBstate.DisplayMember = "state_name";
                    this.CMBstate.Text = "Select a state";
                }
                else
                {
                    this.CMBstate.Enabled = false;
                }

            }
            catch
            {
                // Any failure, including a missing proxy, only sets the status text. The bar is
                // reset afterwards in every case.
                this.toolStripStatusLabel1.Text = "Error: the communication with Seltevan server was lost.  Please try restarting application.";

            }
            this.ToolStripProgressBar1.Value = 0;
        }
        /// <summary>
        /// Follows the same flow as get_states for the country list, matched on country_code. An
        /// empty list leaves the combo enabled.
        /// </summary>
        private void get_countries()
        {
            try
            {
                SeltevanWCFclass.test_and_reset_proxy();
                IAsyncResult result = SeltevanWCFclass.proxy.BeginSeltevanWS_Get_world_countries(null, null);
                this.ToolStripProgressBar1.Value = 0;
                while (!result.IsCompleted)
                {
                    Thread.Sleep(this._timeout);
                    if (this.ToolStripProgressBar1.Value == 100)
                    {
                        this.ToolStripProgressBar1.Value = 0;
                    }
                    this.ToolStripProgressBar1.Value += 10;
                }
                ExcelDBTools.SeltevanRegistration.world_country[] countryArray = SeltevanWCFclass.proxy.EndSeltevanWS_Get_world_countries(result);
                this.countries.Clear();
                this.CMBcountry.Items.Clear();
                foreach (ExcelDBTools.SeltevanRegistration.world_country country in countryArray)
                {
                    this.countries.Add(country);
                    this.CMBcountry.Items.Add(country);
                    if (country.country_code == this.registration.country_code)
                    {
                        this.CMBcountry.SelectedIndex = this.CMBcountry.Items.Count - 1;
                    }
                }
                if (this.CMBcountry.Items.Count > 0)
                {
                    this.CMBcountry.DisplayMember = "country_name";
                    this.CMBcountry.Text = "Select a country";
                }
            }
            catch
            {
                this.toolStripStatusLabel1.Text = "Error: the communication with Seltevan server was lost.  Please try restarting application.";

            }
            this.ToolStripProgressBar1.Value = 0;
        }
        /// <summary>
        /// Ticking the box records acceptance with the current time and switches to details mode,
        /// and unticking clears both. With no loaded registration the box changes nothing.
        /// </summary>
        private void CBeulaAgree_CheckedChanged(object sender, EventArgs e)
        {
            if (this.registration != null)
            {
                if (this.CBeulaAgree.Checked)
                {
                    this.registration.read_agreement = true;
                    this.registration.date_read_agreement = DateTime.Now;
                    this.enable_registration();
                    this.TBelectronicsignature.Focus();
                }
                else
                {
                    this.registration.read_agreement = false;
                    this.registration.date_read_agreement = null;
                }
            }
        }
        /// <summary>
        /// Copies the form fields into this.registration, encrypts and sends it, and on success
        /// stores the reply in the registry and the form. It then calls set_version, which rereads
        /// those registry values and verifies the new key online.
        /// </summary>
        private void upload_registration()
        {
            try
            {
                SeltevanWCFclass.test_and_reset_proxy();
                // A country must be selected: with SelectedIndex -1 the indexer throws and the
                // catch only logs.
                world_country country = (world_country)this.CMBcountry.Items[this.CMBcountry.SelectedIndex];
                // With no state selected, an empty state code is sent.
                if (this.CMBstate.SelectedIndex > -1)
                {
                    us_state state = (us_state)this.CMBstate.Items[this.CMBstate.SelectedIndex];
                    this.registration.state_code = state.state_abbrev;
                }
                else
                {
                    this.registration.state_code = "";
                }
                this.registration.company_name = this.TBcompany.Text.Trim();
                this.registration.address1 = this.TBaddress1.Text.Trim();
                this.registration.address2 = this.TBaddress2.Text.Trim();
                this.registration.city = this.TBcity.Text;
                this.registration.email_address = this.TBemail.Text;
                this.registration.seltevan_key = this.TBexiskey.Text;
                this.registration.first_name = this.TBfirstname.Text;
                this.registration.last_name = this.TBlastname.Text;
                this.registration.phone1 = this.TBphone1.Text;
                this.registration.postal = this.TBpostal.Text;
                this.registration.country_code = country.country_code;
                // Every upload marks the registration as registered, whatever the server then
                // decides.
                this.registration.registered = true;

                string data = registry.serialize_encrypt_class<ExcelDBTools.SeltevanRegistration.seltevan_product_registration>(this.registration, CNSTkey);
                // The product string lists both editions. The reply's seltevan_product tells which
                // one was granted.
                IAsyncResult result = SeltevanWCFclass.proxy.BeginSeltevanWS_register_product(data, "DBTools|SDBTools", null, null);
                // Uses the same polling loop as get_registration, driving ToolStripProgressBar1.
                while (!result.IsCompleted)
                {
                    Thread.Sleep(this._timeout);
                    if (this.ToolStripProgressBar1.Value == 100)
                    {
                        this.ToolStripProgressBar1.Value = 0;
                    }
                    this.ToolStripProgressBar1.Value += 10;
                }
                this.ToolStripProgressBar1.Value = 0;
                dynamic serialized = SeltevanWCFclass.proxy.EndSeltevanWS_register_product(result);
                ExcelDBTools.SeltevanRegistration.seltevan_product_registration registration = registry.deserialize_decrypt_class<ExcelDBTools.SeltevanRegistration.seltevan_product_registration>(serialized, CNSTkey);
                // Success needs both a message without "Error" and a positive registration id. For
                // example, id 57 with the message "Registered" succeeds, while id 0 with the same
                // message fails.
                if (!registration.seltevan_message.Contains("Error") && (registration.registration_id > 0))
                {
                    this.toolStripStatusLabel1.BackColor = Color.AliceBlue;
                    // The registry writes come before set_version because it rereads id, key,
                    // expiry, attempts and the shared flag from the registry.
                    registry.write_registry_value("", "_seltevan1", registration.registration_id.ToString(), true);
                    registry.write_registry_value("", "_seltevan2", registration.seltevan_key, true);
                    registry.write_registry_value("", "_seltevan3", registration.date_expires.ToString(), true);
                    registry.write_registry_value("", "_seltevan4", "0", true);
                    // Only the "SDBTools" edition turns on the shared-database flag (_seltevan6)
                    // read by set_version.
                    if (registration.seltevan_product == "SDBTools")
                    {
                        registry.write_registry_value("", "_seltevan6", "1", true);
                    }
                    else
                    {
                        registry.write_registry_value("", "_seltevan6", "0", true);
                    }
                    // The in-memory fields and this.registration take the server's reply, not the
                    // values typed into the form.
                    this._PGexiskey = registration.seltevan_key;
                    this._PGregistrationid = registration.registration_id;
                    this._PGexpirationDate = Convert.ToDateTime(registration.date_expires);
                    this.registration = registration;
                    MessageBox.Show(registration.seltevan_message);
                    BelmeTo.error_handler(registration.seltevan_message, null, null, this.TMErrorTimer);
                    this.set_version();
                }
                else
                {
                    if (registration != null)
                    {
                        // On failure the server's message is logged and shown, and the status bar
                        // turns salmon. The registry and licence fields keep their earlier values.
                        BelmeTo.error_handler(registration.seltevan_message, null, null, this.TMErrorTimer);
                    }
                    MessageBox.Show(registration.seltevan_message);
                    this.toolStripStatusLabel1.Text = "Registration Failure - check Message Center for error specifics.";
                    this.toolStripStatusLabel1.BackColor = Color.Salmon;
                }
            }
            catch (Exception exception)
            {
                // Exceptions from serialization, the service call or the combo lookup are only
                // logged, and nothing is written to the registry.
                BelmeTo.error_handler(exception.Message, exception, new StackTrace(true), this.TMErrorTimer);
            }
        }

    }
}
