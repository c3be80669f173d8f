/*
 * Provides design-time sample data. SampleDataSource loads a XAML resource into itself when
 * constructed and exposes a list of Item objects. Item's Date and Amount setters raise
 * PropertyChanged only when the value really changes. ItemCollection's observable list tells bound
 * views about added or removed items.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Expression.Blend.SampleData.SampleDataSource
{
    public class SampleDataSource : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged with the given name, or does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created once and exposed read-only, so the list instance that views bind to never
        /// changes; only its contents do.
        /// </summary>
        private ItemCollection _Collection = new ItemCollection();
        public ItemCollection Collection
        {
            get
            {
                return this._Collection;
            }
        }

        public SampleDataSource()
        {
            try
            {
                Uri resourceUri = new Uri("/RalvaLia;component/SampleData/SampleDataSource/SampleDataSource.xaml", UriKind.RelativeOrAbsolute);
                // Applies the XAML at this pack URI to the existing instance; any exception is
                // swallowed by the empty catch, so construction still completes.
                System.Windows.Application.LoadComponent(this, resourceUri);
            }
            catch { }
        }
    }

    public class Item : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        private string _Date = string.Empty;
        public string Date
        {
            get
            {
                return this._Date;
            }

            set
            {
                // Comparing first skips the notification when the same string is assigned again,
                // e.g. setting Date to its current value raises nothing.
                if (this._Date != value)
                {
                    this._Date = value;
                    this.OnPropertyChanged("Date");
                }
            }
        }

        private string _Amount = string.Empty;
        public string Amount
        {
            get
            {
                return this._Amount;
            }

            set
            {
                if (this._Amount != value)
                {
                    this._Amount = value;
                    this.OnPropertyChanged("Amount");
                }
            }
        }
    }

    public class ItemCollection : ObservableCollection<Item>
    {
    }
}
