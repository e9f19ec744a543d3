/*
 * Runs the fingerprint capture SDK through one shared listener object that the demo's windows
 * attach to, and turns each acquired sample into an identification, a verification or an
 * enrollment step. A static state value chooses the path. 0 identifies against main.People and
 * opens an AddUpWindow on a match. 1 verifies against addUp.person and enables its OK button. 2
 * feeds Enroll. Windows attach with Initialize and detach with RemoveCore, and DestroyCore closes
 * the popup and stops the SDK. The bioSample, bioTemplate, PrevTemplate and bioMerge properties
 * carry data between the capture callback and the matching methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Veridis.Biometric;
using System.Windows;
using System.Windows.Media;

namespace VeridisBiometrics_Demo
{
    public class BiometricCore : ICaptureListener
    {
        /// <summary>
        /// The single instance shared by all windows. The first Initialize call of any overload
        /// creates it, starts the SDK with it as listener and creates the popup.
        /// </summary>
        private static BiometricCore instance = null;
        /// <summary>
        /// Window references set by Initialize and cleared by RemoveCore; the matching and callback
        /// code uses them for dispatcher and UI calls.
        /// </summary>
        private MainWindow main;
        private AddUpWindow addUp;
        private EnrollWindow enroll;
        public PopUp popUp;
        private BiometricCore()
        {
        }

        /// <summary>
        /// The SDK is started only when no instance exists yet; later calls just rebind the main
        /// window and return the same instance.
        /// </summary>
        public static BiometricCore Initialize(MainWindow _main)
        {
            if (instance == null)
            {
                instance = new BiometricCore();
                BiometricCapture.StartSDK(instance);
                instance.popUp = new PopUp();
            }

            instance.main = _main;
            return instance;
        }

        public static BiometricCore Initialize(AddUpWindow _addUp)
        {
            if (instance == null)
            {
                instance = new BiometricCore();
                BiometricCapture.StartSDK(instance);
                instance.popUp = new PopUp();
            }

            instance.addUp = _addUp;
            return instance;
        }

        public static BiometricCore Initialize(EnrollWindow _enroll)
        {
            if (instance == null)
            {
                instance = new BiometricCore();
                BiometricCapture.StartSDK(instance);
                instance.popUp = new PopUp();
            }
            // Each enroll window gets a fresh merge object and no earlier template, so samples and
            // templates from an earlier enrollment, verify or identify never mix into the new one.
            instance.bioMerge = new BiometricSampleMerge(BiometricModality.Fingerprint);
            instance.bioTemplate = null;
            instance.PrevTemplate = null;
            instance.enroll = _enroll;
            return instance;
        }

        /// <summary>
        /// Detaches the window only; the SDK and the shared instance stay alive.
        /// </summary>
        public static void RemoveCore(MainWindow _main)
        {
            instance.main = null;
        }

        public static void RemoveCore(AddUpWindow _addUp)
        {
            instance.addUp = null;

        }

        public static void RemoveCore(EnrollWindow _enroll)
        {
            instance.bioMerge = null;
            instance.enroll = null;
        }

        /// <summary>
        /// Each step has its own try, so a failure while closing the popup still lets the SDK stop;
        /// both exceptions are swallowed.
        /// </summary>
        public static void DestroyCore()
        {
            try
            {
                instance.popUp.Close();
            }
            catch (Exception)
            { }

            try
            {
                BiometricCapture.StopSDK(instance);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// The latest captured sample, replaced on every OnSampleAcquired call and read by
        /// Identify, Verify, Enroll and FinishEnroll.
        /// </summary>
        public BiometricSample bioSample
        {
            get;
            set;
        }

        public BiometricSampleMerge bioMerge
        {
            get;
            set;
        }


        public BiometricTemplate bioTemplate
        {
            get;
            set;
        }

        public BiometricTemplate PrevTemplate
        {
            get;
            set;
        }
        /// <summary>
        /// For each stored MINEX template of _person, builds a maximum-security identification and
        /// compares it with every stored template of every person in _people. It returns true on
        /// the first match and false otherwise, including for empty lists. For example, 2 probe
        /// fingers against 3 people with 4 fingers each means up to 24 comparisons. bioTemplate is
        /// left holding the last probe.
        /// </summary>
        public bool IdentifyPerson(List<Demo_DataBase.Person> _people, Demo_DataBase.Person _person)
        {
            foreach (KeyValuePair<int, byte[]> fingerTpt in _person.fingersTpt)
            {
                bioTemplate = new BiometricTemplate(fingerTpt.Value, BiometricTemplateFormat.MINEX);
                BiometricIdentification ident = new BiometricIdentification(bioTemplate, SecurityLevel.BIO_SECURITY_MAXIMUM);
                foreach (Demo_DataBase.Person p in _people)
                {
                    // Read fills p.fingers and p.fingersTpt by ref, so the Person objects in the
                    // list are refreshed from the database before comparing.
                    Demo_DataBase.DataBase.Read(p.Doc, ref p.fingers, ref p.fingersTpt);
                    foreach (KeyValuePair<int, byte[]> candidateTpt in p.fingersTpt)
                    {
                        BiometricTemplate t1 = new BiometricTemplate(candidateTpt.Value, BiometricTemplateFormat.MINEX);
                        ComparisonResult r1 = ident.CompareTo(t1);
                        if (r1.Match)
                            return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Compares every ordered pair of the person's own fingers at high security and returns
        /// true if any two match, which flags the same finger stored twice. With fewer than two
        /// entries it returns false.
        /// </summary>
        public bool DuplicateFingers(Demo_DataBase.Person _person)
        {
            foreach (KeyValuePair<int, byte[]> f1 in _person.fingersTpt)
            {
                bioTemplate = new BiometricTemplate(f1.Value, BiometricTemplateFormat.MINEX);
                foreach (KeyValuePair<int, byte[]> f2 in _person.fingersTpt)
                {
                    // Skips comparing a finger with itself, which would always count as a
                    // duplicate.
                    if (f1.Key == f2.Key)
                        continue;
                    BiometricTemplate t1 = new BiometricTemplate(f2.Value, BiometricTemplateFormat.MINEX);
                    ComparisonResult r1 = bioTemplate.CompareTo(t1, SecurityLevel.BIO_SECURITY_HIGH);
                    if (r1.Match)
                        return true;

                }
            }
            return false;
        }
        /// <summary>
        /// Builds a Veridis3X probe from the current sample and returns the first person whose
        /// stored MINEX template matches at maximum security, or null if none does.
        /// </summary>
        public Demo_DataBase.Person Identify(List<Demo_DataBase.Person> _people)
        {
            // The copy keeps the capture's size, resolution and channel count but is declared a
            // slap-device fingerprint; its buffer is the same array as the original's.
            BiometricSample tmp = new BiometricSample(bioSample.width, bioSample.height, bioSample.GetResolution(),
            bioSample.GetChannels(), BiometricModality.Fingerprint, BiometricDeviceType.Slap);
            tmp.buffer = bioSample.buffer;
            bioTemplate = new BiometricTemplate(tmp, BiometricTemplateFormat.Veridis3X);

            BiometricIdentification ident = new BiometricIdentification(bioTemplate, SecurityLevel.BIO_SECURITY_MAXIMUM);
            // Queued on the main window's dispatcher, so the popup is cleared and hidden on that
            // window's thread while the search continues here.
            main.Dispatcher.BeginInvoke((Action)(()=> { popUp.SetImage(null);}));
            main.Dispatcher.BeginInvoke((Action)(() => { popUp.Hide(); }));
            foreach (Demo_DataBase.Person p in _people)
            {
                Demo_DataBase.DataBase.Read(p.Doc, ref p.fingers, ref p.fingersTpt);
                foreach (KeyValuePair<int, byte[]> candidateTpt in p.fingersTpt)
                {
                    BiometricTemplate t1 = new BiometricTemplate(candidateTpt.Value, BiometricTemplateFormat.MINEX);
                    ComparisonResult r1 = ident.CompareTo(t1);
                    if (r1.Match)
                        return p;

                }
            }
            return null;
        }

        /// <summary>
        /// Builds a Veridis3X probe from the current sample and compares it with each of the
        /// person's stored MINEX templates at high security. It returns the dictionary key of the
        /// first match as a FingerId, or FingerId.Unknown.
        /// </summary>
        public FingerId Verify(Demo_DataBase.Person _person)
        {
            bioTemplate = new BiometricTemplate(bioSample, BiometricTemplateFormat.Veridis3X);
            addUp.Dispatcher.BeginInvoke((Action)(() => { popUp.Hide(); }));
            addUp.Dispatcher.BeginInvoke((Action)(() => { popUp.Hide(); }));
            foreach (KeyValuePair<int, byte[]> fingerTpt in _person.fingersTpt)
            {
                BiometricTemplate t1 = new BiometricTemplate(fingerTpt.Value, BiometricTemplateFormat.MINEX);
                ComparisonResult r1 = bioTemplate.CompareTo(t1, SecurityLevel.BIO_SECURITY_HIGH);
                if (r1.Match)
                    return (FingerId)fingerTpt.Key;
            }
            return FingerId.Unknown;
        }


        /// <summary>
        /// Static mode selector read by OnSampleAcquired: 0 identify, 1 verify, 2 enroll. Any other
        /// value, including the initial -1, only stores the sample.
        /// </summary>
        public static int state = -1;

        /// <summary>
        /// The first sample of an enrollment is accepted unconditionally; each later one must match
        /// the previous accepted template at high security to be merged.
        /// </summary>
        public void Enroll()
        {
            // Starts as no match, so when no previous template exists only the PrevTemplate ==
            // null test can accept the sample.
            ComparisonResult r1 = new ComparisonResult();
            r1.Match = false;
            if (PrevTemplate != null)
                r1 = PrevTemplate.CompareTo(bioTemplate, SecurityLevel.BIO_SECURITY_HIGH);
            if (PrevTemplate == null || r1.Match && enroll != null)
            {
                // The raw sample is merged before Convert rewrites its buffer as WSQ; the window
                // then shows the compressed image.
                bioMerge.Add(bioSample);
                PrevTemplate = bioTemplate;
                bioSample.Convert(VImageFormat.WSQ, Compression.WSQ_15);
                enroll.ChangeImage(bioSample.buffer);
                enroll.SetProgress(30);
            }
            else if(enroll != null)
                addUp.Dispatcher.BeginInvoke((Action)(() => enroll.ShowErr(Properties.Resources.VR_FINGERNMATCH)));
        }

        /// <summary>
        /// Merges all samples added since the enroll window attached into one MINEX template and
        /// returns its bytes through _tpt. Clearing PrevTemplate makes the next enrollment accept
        /// its first sample without comparison.
        /// </summary>
        public void FinishEnroll(ref byte[] _tpt)
        {
            bioTemplate = bioMerge.GetTemplate(BiometricTemplateFormat.MINEX);
            bioSample.Convert(VImageFormat.WSQ, Compression.WSQ_15);
            _tpt = bioTemplate.Buffer;
            PrevTemplate = null;
        }
        #region ICaptureListener
        /// <summary>
        /// Empty handlers required by ICaptureListener; only sample acquisition and plug events are
        /// acted on.
        /// </summary>
        public void OnAllDevicesEnumerated()
        {
        }

        public void OnBiometricFeatureDetected(IBiometricCaptureDevice device)
        {
        }

        public void OnBiometricFeatureLost(IBiometricCaptureDevice device)
        {
        }

        public void OnRequestUserRemoval(IBiometricCaptureDevice device)
        {
        }

        public void OnImageFrame(IBiometricCaptureDevice device, BiometricSample sample)
        {
        }

        public void OnSampleAcquired(IBiometricCaptureDevice device, BiometricSample sample)
        {
            // Any exception from matching, conversion or UI calls is shown in a message box
            // instead of leaving this SDK callback.
            try
            {
                bioSample = sample;
                
                if (state == 2)
                {
                    // PrevTemplate keeps the last accepted sample's template (none before the first);
                    // bioTemplate is then replaced by the new capture so Enroll can compare them.
                    if (PrevTemplate == null)
                        PrevTemplate = bioTemplate;
                    bioTemplate = new BiometricTemplate(sample, BiometricTemplateFormat.Veridis3X);
                    Enroll();

                }
                if (state == 0)
                {
                    // Identify builds its sample from the raw buffer before converting to WSQ
                    // rewrites bioSample.buffer, which the popup then displays.
                    Demo_DataBase.Person p = Identify(main.People);
                    bioSample.Convert(VImageFormat.WSQ, Compression.WSQ_15);
                    popUp.Dispatcher.BeginInvoke((Action)(() => popUp.SetImage(bioSample.buffer)));
                    if (p != null)
                    {
                        AddUpWindow au = null;
                        // Both actions are queued on the same dispatcher in order, so the window
                        // is created before ShowDialog runs; au is shared through the closure.
                        main.Dispatcher.BeginInvoke((Action)(() => { au = new AddUpWindow(p); } ));
                        main.Dispatcher.BeginInvoke((Action)(()=> { au.ShowDialog(); } ));
                    }
                    // Returns to idle, so later captures are only stored until state is set again.
                    state = -1;
                }
                else if (state == 1)
                {

                    bioSample.Convert(VImageFormat.WSQ, Compression.WSQ_15);
                    popUp.Dispatcher.BeginInvoke((Action)(()=>popUp.SetImage(bioSample.buffer)));
                    FingerId f = Verify(addUp.person);
                    if (f != FingerId.Unknown)
                    {
                        // On a verified finger, the OK button is enabled and given its confirm
                        // image; on no match nothing changes.
                        addUp.Dispatcher.BeginInvoke((Action)(
                            () => addUp.btOk.IsEnabled = true
                        ));
                        addUp.Dispatcher.BeginInvoke((Action)(
                            () => addUp.btOk.Background = new ImageBrush(Util.ByteArray2Image(Util.Drawing2ByteArray(Properties.Resources.button_confirm))) { Stretch = Stretch.None }
                        ));
                    }
                    state = -1;
                    
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            
        }
        /// <summary>
        /// Starts reading on the new device with this object as listener, so its captures arrive in
        /// OnSampleAcquired; OnUnplug stops it again.
        /// </summary>
        public void OnPlug(IBiometricCaptureDevice device)
        {
            device.StartReader(this);

        }

        public void OnUnplug(IBiometricCaptureDevice device)
        {
            device.StopReader(this);
        }


        #endregion
    }
}
