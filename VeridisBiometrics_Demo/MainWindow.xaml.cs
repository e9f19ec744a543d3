/*
 * Main window that lists stored people whose names match the text box. The constructor initializes
 * the database before the biometric core and loads the list, and every text change reloads it.
 * Identify sets BiometricCore.state to 0 and shows the core's pop-up. Add opens a modal
 * AddUpWindow for a new person.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Demo_DataBase;

namespace VeridisBiometrics_Demo
{
    public partial class MainWindow : Window
    {
        public List<Person> People = new List<Person>();
        private BiometricCore core;

        public MainWindow()
        {
            InitializeComponent();
            DataBase.Initialize();
            core = BiometricCore.Initialize(this);
            LoadPeople();
        }

        private void LoadPeople()
        {
            DataBase.GetAll(ref People, tbName.Text);
            lvPeople.ItemsSource = People;
        }

        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadPeople();
        }

        private void btIdentify_Click(object sender, RoutedEventArgs e)
        {
            BiometricCore.state = 0;
            core.popUp.Show();
        }

        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until AddUpWindow closes, so the reload shows anyone it created.
            new AddUpWindow(new Person()).ShowDialog();
            LoadPeople();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            BiometricCore.RemoveCore(this);
        }
    }
}
