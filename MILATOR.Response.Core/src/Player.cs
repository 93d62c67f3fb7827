/*
 * Abstract player record that raises PropertyChanged when its names, UniqueId or Blocked actually
 * change, so bound views can refresh. PlayerHelper computes IsAnonymous and FullName on each read
 * from the names and ChipId, so the name setters announce those too. The attach methods set the
 * link on both sides.
 */
using System;
using System.ComponentModel;

namespace MILATOR.Response.Core
{
	public abstract class Player : INotifyPropertyChanged
	{
		string forename;
		string surname;
		string uniqueId;
		bool blocked;
		
		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsAnonymous
		{
			get { return PlayerHelper.IsAnonymous(this); }
		}

		public string FullName
		{
			get
			{
				return PlayerHelper.GetFullName(this);
			}
		}

		public string Forename
		{
			get { return forename; }
			set
			{
				// Unchanged values return early, so assigning the same name fires no events.
				if (value != forename)
				{
					forename = value;
					NotifyPropertyChanged("Forename");
					// Derived properties read Forename, so their listeners must be told as well.
					NotifyPropertyChanged("IsAnonymous");
					NotifyPropertyChanged("FullName");
				}
			}
		}

		public string Surname
		{
			get { return surname; }
			set
			{
				if (value != surname)
				{
					surname = value;
					NotifyPropertyChanged("Surname");
					NotifyPropertyChanged("IsAnonymous");
					NotifyPropertyChanged("FullName");
				}
			}
		}

		public string UniqueId
		{
			get { return uniqueId; }
			set
			{
				if (value != uniqueId)
				{
					uniqueId = value;
					NotifyPropertyChanged("UniqueId");
				}
			}
		}

		public int ExportOrder { get; set; }

		/// <summary>
		/// With no names, ChipId 0 gives the teacher name as FullName; any other ChipId fills the
		/// anonymous name.
		/// </summary>
		public int ChipId { get; set; }

		public bool Blocked
		{
			get { return blocked; }
			set
			{
				if (blocked != value)
				{
					blocked = value;
					NotifyPropertyChanged("Blocked");
				}
			}
		}

		public DeviceNode DeviceNode { get; set; } // associated with this user

		public GameNode GameNode { get; set; } // associated with this user

		protected void NotifyPropertyChanged(String info)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
        
		public virtual void AttachDeviceNode(DeviceNode deviceNode)
		{
			// Null is refused before either link is changed.
			if (deviceNode == null)
				throw new ArgumentNullException();

			DeviceNode = deviceNode;
			deviceNode.Player = this;
		}

		public virtual void AttachGameNode(GameNode gameNode)
		{
			if (gameNode == null)
				throw new ArgumentNullException();


			GameNode = gameNode;
			gameNode.Player = this;
		}
	}
}
