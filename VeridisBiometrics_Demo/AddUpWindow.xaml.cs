/*
 * Creates a new person or edits a stored one, chosen by whether the person passed in has a
 * document. A stored person is read back with their finger data, their document field is locked,
 * and on load BiometricCore.state is set to 1 and the core's pop-up is shown. Each enroll through
 * EnrollWindow puts the image and template under the chosen finger's number. OK checks the
 * required fields, then updates a stored person, or refuses a new one whose fingers the core
 * reports as duplicated or identified among everyone stored before creating it. Closing detaches
 * the window from the core, sets state to -1 and hides the pop-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Demo_DataBase;

namespace VeridisBiometrics_Demo
{
    public partial class AddUpWindow : Window
    {
        public Person person;
        private BiometricCore core;
        private bool stored;

        public AddUpWindow(Person _person)
        {
            InitializeComponent();
            person = _person;
            core = BiometricCore.Initialize(this);
            // Unknown (0) is left out, so the list holds the ten real fingers and index 0 selects
            // RightThumb.
            cbFinger.ItemsSource = Enum.GetValues(typeof(FingerId)).Cast<FingerId>().Where(f => f != FingerId.Unknown);
            cbFinger.SelectedIndex = 0;
            stored = person.Doc != "";
            if (stored)
            {
                DataBase.ReadPerson(ref person);
                DataBase.ReadPersonData(ref person);
                tbDoc.IsReadOnly = true;
                // A stored person is saved only after one of their fingers is verified.
                btOk.IsEnabled = false;
            }
            tbName.Text = person.Name;
            tbDoc.Text = person.Doc;
            dpBirth.SelectedDate = person.BirthDate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (stored)
            {
                BiometricCore.state = 1;
                core.popUp.Show();
            }
        }

        private void btEnroll_Click(object sender, RoutedEventArgs e)
        {
            EnrollWindow enroll = new EnrollWindow();
            if (enroll.ShowDialog() == true)
            {
                // The enum value is the finger's number and key, e.g. LeftIndex gives 7.
                int finger = (int)(FingerId)cbFinger.SelectedItem;
                // Enrolling the same finger again overwrites its earlier image and template.
                person.fingers[finger] = enroll.image;
                person.fingersTpt[finger] = enroll.tpt;
            }
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            person.Name = tbName.Text;
            person.Doc = tbDoc.Text;
            // A cleared date picker gives null, which keeps the birth date the person already had.
            person.BirthDate = dpBirth.SelectedDate ?? person.BirthDate;
            // Both fields are required; the text is not trimmed, so a single space passes.
            if (person.Name == "" || person.Doc == "")
            {
                MessageBox.Show(Properties.Resources.VR_EMPTY_FIELDS);
                return;
            }
            if (stored)
            {
                DataBase.UpdatePerson(person);
            }
            else
            {
                List<Person> all = null;
                // An empty name filter returns every stored person, so the new one is compared
                // against the whole database.
                DataBase.GetAll(ref all, "");
                // Because of the short-circuit, identification against all people runs only when
                // DuplicateFingers returns false.
                if (core.DuplicateFingers(person) || core.IdentifyPerson(all, person))
                {
                    MessageBox.Show(Properties.Resources.VR_FINGER_EXISTS);
                    return;
                }
                // CreatePerson throws InvalidOperationException for a document that is already
                // stored; its message is shown and the window stays open.
                try
                {
                    DataBase.CreatePerson(person);
                }
                catch (InvalidOperationException ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            BiometricCore.RemoveCore(this);
            BiometricCore.state = -1;
            core.popUp.Hide();
        }
    }
}
