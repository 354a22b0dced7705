/*
 * Raises PropertyChanged with the given property name, so views bound to a derived view model
 * re-read that property.
 */
using System.ComponentModel;

namespace Core.Common
{
	public class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyPropertyChanged(string propertyName)
		{
			// Copying the delegate first means a handler removed by another thread between the
			// null check and the call cannot leave a null to invoke.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
