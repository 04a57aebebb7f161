using System;
using System.ComponentModel;
using System.Collections.Specialized;
using BrasaTro.TalsaVio.AutoCAD.Plant3D;
using System.IO;
using System.Xml.Serialization;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration
{	
	using Database = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
	[Serializable()]
	public class ProjectListObject : INotifyPropertyChanged 
	{		
		#region Variables
		private bool _bEnabled = true;
		private string _sName = "";
		private string _sProjectFile = "";
		private string _sConnectionString = "";
		private StringCollection _QueryList = new StringCollection();
		#endregion Variables

		#region Constructors and Destructor

		public ProjectListObject( ) { }

		/// <summary>
		/// Default a Project Item to be Enabled
		/// </summary>
		/// <param name="sName">The Project Name</param>
		/// <param name="sFileName">Path to the Project File</param>
		public ProjectListObject( string sName, 
				string sFileName,
				string sConnectionString ) 
		{
			_sName = sName;
			_sProjectFile = sFileName;
			_sConnectionString = sConnectionString;
		}
		
		
		/// <summary>
		/// Set an Enabled/Disabled Project Item
		/// </summary>
		public ProjectListObject( string sName, 
				string sFileName,
				string sConnectionString,
				bool bIsEnabled ) 
		{
			_sName = sName;
			_sProjectFile = sFileName;
			_sConnectionString = sConnectionString;
			_bEnabled = bIsEnabled;
		}
		#endregion Constructors and Destructor
		
		#region Properties

		/// <summary>
		/// Event to handle Interface updates when a value is changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		[XmlIgnore]
		public string QueryList
		{
			get 
			{
				string sQueryList;
				try
				{
					Database.Connection.ConnectionString = this.ConnectionString;
					
					try 
					{ 
						if ( !Database.Connection.IsSQLite && !Database.Connection.ConnectionStringBuilder.MultipleActiveResultSets )
							Database.Connection.ConnectionStringBuilder.MultipleActiveResultSets = true;
					}
					catch { }
					sQueryList = "Available Query Systems: " + Environment.NewLine
						+ string.Join( Environment.NewLine, Database.Connection.ShowAddinViews( ).ToArray( ) );
				}
				catch 
				{
					sQueryList = "Cannot Access Project File";
				}
				
				return sQueryList;
			}
		}
		
		/// <summary>
		/// Determine the Enabled Status of the Project
		/// </summary>
		public bool IsEnabled
		{
			get {
				return _bEnabled; 
			}
			set 
			{
				_bEnabled = value; 
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
			}
		}
		
		/// <summary>
		/// Name of the Project for the Database
		/// </summary>
		public string Name {
			get { return _sName; }
			set
			{
				_sName = value;
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Name"));
			}
		}
		
		/// <summary>
		/// Full Path to the Project File
		/// </summary>
		public string ProjectFile
		{
			get { return _sProjectFile; }
			set
			{
				_sProjectFile = value; 
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ProjectFile"));
			}
		}
		
		/// <summary>
		/// Database Connection String
		/// </summary>
		public string ConnectionString
		{
			get { return _sConnectionString; }
			set
			{
				_sConnectionString = value; 
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ConnectionString"));
			}
		}
		
						#endregion Properties
	}
}
