/*
 * Stores one library as a row of the sf_Libraries table and links it to the content items that a
 * content provider keeps under the library's ID. Each persisted column is held twice, as a current
 * and an original value. Setters change only the current value and raise PropertyChanged. Create
 * and a committing Leave copy current into original, while an undoing Leave copies original back.
 * The data layer drives the object through the interface methods: LoadDSData fills both copies
 * from storage, BeginCommit checks string lengths, VerifyObject folds the Expiration wrapper into
 * its columns and enforces a unique name, and SaveDSData writes both copies out. Deleting a
 * library pulls each of its content items into the library's transaction and deletes them there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Nolics.ORMapper.Base;
using System.ComponentModel;

using Telerik.Framework;

using Telerik.Cms.Engine;
using Telerik.Cms.Engine.Configuration;

using Telerik.Caching;
using Telerik.DataAccess.CustomTypes;
using Telerik.Security;

namespace Telerik.Libraries.Data {


#region [wizard: NObj class declaration]

/// <summary>
/// Entity mapped to sf_Libraries. Its primary key is the pair Application plus ID, and the Name_idx
/// unique index spans Application and Name.
/// </summary>
[DataSource()]
[NObject(TableName="sf_Libraries")]
public class Library : IOdbEventCreate, IOdbEventVerify, IOdbEventDelete, ILibrary, IOdbClass, IOdbView, INotifyPropertyChanged
{

#endregion // wizard: NObj class declaration


#region [wizard: user: private fields]

/// <summary>
/// Lazily built wrapper over ContentExpirationEnabled, ExpirationOption and ExpirationValue. Edits
/// made through it reach those columns only when VerifyObject runs.
/// </summary>
private Expiration libraryExp;
/// <summary>
/// Caches the content provider resolved by ContentProvider, so the name lookup happens at most once
/// per instance.
/// </summary>
private ContentProviderBase provider;
/// <summary>
/// Starts at -1. ItemsCount overwrites it on every read, and nothing in this class reads it back.
/// </summary>
private int itemsCount = -1;

#endregion // wizard: user: private fields

public string ProviderName {

	// Takes the name of the data provider this object is attached to. With no provider attached,
	// this dereference of the Provider value fails.
	get { return ((IOdbView)this).Provider.Name; }
}

public ContentProviderBase ContentProvider
{

	get
	{
		// The provider is resolved on the first read only. A later change of the attached data
		// provider is not reflected here.
		if (this.provider == null)
		{
			// Content providers are looked up by the same name as the data provider, so the two
			// must be registered under matching names.
			this.provider = ContentManager.Providers[this.ProviderName];
		}
		return this.provider;
	}
}


#region [wizard: user: public methods]

public IList GetItems()
{

	// Items are queried only for a library that is already committed or transient. A library still
	// in Created state, or any other state, gets an empty list without a query.
	if (((IOdbClass)this).CurrentState == OdbObjectStates.Committed || ((IOdbClass)this).CurrentState == OdbObjectStates.Transent )
	{
		string providerName = ((IOdbView)this).Provider.Name;
		// Resolved fresh on each call rather than through the cached ContentProvider property.
		ContentProviderBase cp = ContentManager.Providers[providerName];
		// Zero for both paging values and an empty key, search string and status appear to request
		// the whole unfiltered set. The only narrowing filter is the parent ID array holding this
		// library's ID.
		int startFromPage = 0;
		int numberOfPages = 0;
		string contentProviderKey = "";
		string metaSearchValue = string.Empty;
		ContentStatus? status = null;

		return cp.GetContent(startFromPage, numberOfPages, contentProviderKey, metaSearchValue, status, new Guid[] { this.ID }, null);
	}
	// A new empty list, so callers such as Size and DeleteObject can enumerate without a null
	// check.
	return new List<IContent>(0);
}

public int ItemsCount
{
	
	get
	{
		string providerName = ((IOdbView)this).Provider.Name;
		// Asks the provider for a count under this library's ID on every read, with no metadata
		// filters. The count does not depend on the object state check that GetItems applies.
		this.itemsCount = ContentManager.Providers[providerName].ContentCount(null, new Guid[] { this.ID }, new IMetaSearchInfo[0]);
		return this.itemsCount;
	}
}

public long Size {
	
	get
	{
		// Sums the "Size" metadata of every item returned by GetItems. For example, items with
		// sizes 100 and 250 plus one item without a long value give 350.
		long sum = 0;
		object o;
		foreach (IContent content in this.GetItems())
		{
			o = content.GetMetaData("Size");
			// Only a boxed long counts. A null value, or a size stored as int or string, is
			// skipped rather than converted.
			if (o is long)
			{
				sum = sum + (long)o;
			}
		}
		return sum;
	}
}


public Expiration Expiration
{
	
	get
	{
		// Built once and then reused, so later direct changes to the three expiration columns are
		// not seen through this property until it is set again.
		if (this.libraryExp == null)
		{
			// A null ContentExpirationEnabled column means no expiration was ever configured, and
			// a default Expiration is used in that case.
			if (this.ContentExpirationEnabled == null)
			{
				this.libraryExp = new Expiration();
			}
			else
			{
				// ExpirationValue is kept as a string column and is passed to the Expiration
				// constructor in that form. VerifyObject writes it back with ToString.
				this.libraryExp = new Expiration(this.ContentExpirationEnabled.Value, this.ExpirationOption, this.ExpirationValue);
			}
		}

		return this.libraryExp;
	}
	// Assigning null here makes the next read rebuild the wrapper from the stored columns.
	set { this.libraryExp = value; }
}

public ICacheSettings CacheSettings
{

	get
	{
		// A CacheDuration of zero or less means caching is off, and the getter then returns null.
		// For example, 60 with sliding on yields settings (60, true), while 0 yields null.
		if (this.CacheDuration > 0)
		{
			// A new settings object is built on every read, so changes made to it are not stored
			// until it is assigned back through the setter.
			return new CacheSettings(this.CacheDuration, this.CacheSlidingExpiration);
		}
	return null;
	}
	set
	{
		if (value != null)
		{
			this.CacheDuration = value.Duration;
			this.CacheSlidingExpiration = value.SlidingExpiration;
		}
		else
		{
			// Clearing only the duration is enough to turn caching off, because the getter checks
			// the duration alone. CacheSlidingExpiration keeps its old value.
			this.CacheDuration = 0;
		}
	}
}
#endregion // wizard: user: public methods

#region [wizard: NObj class Create event handler call]
	/// <summary>
	/// This methods serves as an event handler that is calls automatically
	/// after the instance of the class is created and initialized by the runtime.
	/// </summary>
	/// <remarks>You should never call this method.</remarks>
	public void CreateObject(OdbDataProvider provider)
	{
		// Runs when the runtime creates the object. Owner becomes the signed-in user name and
		// DateCreated the local time, and neither is set again by this class.
		this.Owner = UserManager.GetCurrentUserName();
		this.DateCreated = DateTime.Now;
	}

#endregion // wizard: NObj class Create method

#region [wizard: NObj class Verify event handler call]

	void IOdbEventVerify.VerifyObject()
	{
		// A default Expiration is stored as a null enabled flag, so that on the next load the
		// getter again produces a default wrapper. The option and value columns are left as they
		// were.
		if (this.Expiration.IsDefault)
		{
			this.ContentExpirationEnabled = null;
		}
		else
		{
			this.ContentExpirationEnabled = this.Expiration.Enabled;
			this.ExpirationOption = this.Expiration.Option;
			// The value is stored as a string. The Expiration constructor in the getter receives
			// this string back when the wrapper is rebuilt.
			this.ExpirationValue = this.Expiration.Value.ToString();
		}

		// The cast throws if the content provider does not implement ILibraryProvider.
		ILibraryProvider p = (ILibraryProvider)this.ContentProvider;
		IList libraries = p.GetAllLibraries();
		// Each element is cast to Library, so the provider's list must contain only Library
		// objects.
		foreach (Library library in libraries)
		{
			// Names must be unique regardless of case. For example, saving "photos" while another
			// library with a different ID is named "Photos" throws. The same ID is skipped, so
			// re-saving a library under its own name passes.
			if (library.ID != this.ID && library.Name.Equals(this.Name, StringComparison.InvariantCultureIgnoreCase))
			{
				throw new ArgumentException(String.Format(Data.Resources.Messages.LibraryWithSameName, this.Name));
			}
		}

		// A newly created object keeps its default DateModified. Only later saves stamp the time.
		if (((IOdbClass)this).CurrentState != OdbObjectStates.Created  )
		{
			this.DateModified = DateTime.Now;
		}
		
	}

#endregion // wizard: NObj class Verify event handler call

#region [wizard: NObj class Delete event handler call (must start with IOdbEventDelete.*)]

	public void DeleteObject()
	{
		// This local is assigned but not used in the rest of the method.
		ContentProviderBase cp = ContentManager.Providers[((IOdbView)this).Provider.Name];

		IOdbClass otherObj;
		// Each of the library's content items is deleted along with it. GetItems returns nothing
		// for uncommitted libraries, so in that case no items are touched.
		foreach (IContent content in this.GetItems())
		{
			// The item is treated as a persistent object. Its transaction membership is changed
			// before the delete.
			otherObj = content as IOdbClass;
			// An item already enlisted in another transaction is first removed from it, so that it
			// can be joined to this library's transaction. Its delete then commits or rolls back
			// together with the library.
			if (otherObj.CurrentTransaction != null)
			{
				otherObj.CurrentTransaction.Leave(otherObj);
			}

			((IOdbClass)this).CurrentTransaction.Join(otherObj);

			// Marks the item deleted inside the library's transaction. The rows go away only when
			// that transaction commits.
			otherObj.Delete();
		}
	}

#endregion // wizard: NObj class Delete event handler call


#region [wizard: NObj class Constructors]
	/// <summary>
	/// This constructor creates a new instance of the <see langword='Library'/>
	/// class as a persistent capable class.
	/// </summary>
	public Library()
	{
		// Lets the persistence runtime set up the new instance. The CreateObject hook is
		// documented as running after the instance is created and initialized.
		OdbClassHelper.ContructClass(this);
	}
#endregion // wizard: NObj class constructor

#region [wizard: NObj class IOdbClass interface]

	/***********************************************************************/
	// NObj pre-defined fields and methods
	/***********************************************************************/
	#region NObj pre-defined fields and methods
	OdbDataProvider IOdbView.Provider {
		get {
			// Set only through the ref parameters passed to OdbClassHelper in load, create and
			// attach.
			return nn_provider;}}
			
	ObDataCache IOdbView.Cache {
		get {
			return nn_cache;}}
			
	OdbObjectStates IOdbClass.CurrentState {
		get {
			// Lifecycle state that the helpers update by ref. GetItems and VerifyObject branch on
			// it.
			return nn_state;}}
			
	Transaction IOdbClass.CurrentTransaction {
		get {
			// Set by the Join, Leave and load helpers. DeleteObject joins the library's items to
			// it.
			return nn_transaction;}}
	#endregion

	/***********************************************************************/
	// NObj persistent fields, there is a pair of fields for each "stored" field
	// where the "_org__xxx" field holds the original value and
	// the "_fld__xxx" field holds the current/new value (assigned by user).
	/***********************************************************************/
	#region persistent fields
	private OdbDataProvider nn_provider = null;
	private ObDataCache nn_cache = null;
	private Transaction nn_transaction = null;
	/// <summary>
	/// The _fld__ fields below hold the values the properties expose. The _org__ fields hold the
	/// last loaded or committed values, which nn_undo restores and SaveDSData writes alongside.
	/// </summary>
	private OdbObjectStates nn_state;
	private string _fld__Application;
	private string _org__Application;
	private Guid _fld__ID;
	private Guid _org__ID;
	private string _fld__Name;
	private string _org__Name;
	private long _fld__MaxSize;
	private long _org__MaxSize;
	private long _fld__MaxFileSize;
	private long _org__MaxFileSize;
	private int _fld__MaxFiles;
	private int _org__MaxFiles;
	private string _fld__TypeName;
	private string _org__TypeName;
	private string _fld__Owner;
	private string _org__Owner;
	private bool? _fld__LastModifiedDateEnabled;
	private bool? _org__LastModifiedDateEnabled;
	private bool? _fld__ContentExpirationEnabled;
	private bool? _org__ContentExpirationEnabled;
	private ExpirationOptions _fld__ExpirationOption;
	private ExpirationOptions _org__ExpirationOption;
	private string _fld__ExpirationValue;
	private string _org__ExpirationValue;
	private DateTime _fld__DateCreated;
	private DateTime _org__DateCreated;
	private DateTime _fld__DateModified;
	private DateTime _org__DateModified;
	private bool _fld__RequireCaching;
	private bool _org__RequireCaching;
	private int _fld__CacheDuration;
	private int _org__CacheDuration;
	private bool _fld__CacheSlidingExpiration;
	private bool _org__CacheSlidingExpiration;
	#endregion

	/***********************************************************************/
	// NObj persistent properties
	/***********************************************************************/

	#region persistent properties

	[StringValue(Length=50)]
	[Index("Name_idx", Unique=true)]
	[NControlProperty(NControlPropertyTypes.Input)]
	public virtual string Application {
		get {
			// Application is part of the primary key, and the setter uses CheckCPAssign rather
			// than CheckAssign. The StringValue length of 50 is enforced again in nn_verifyData.
			return this._fld__Application;}
		set {
			OdbClassHelper.CheckCPAssign(this, "Application", _fld__Application, value);
			this._fld__Application = value;
			this.FirePropertyChanged("Application");}}
			
	[NControlProperty(NControlPropertyTypes.Input,Ordinal=1)]
	[GuidValue(AutoGenGUID=true)]
	public virtual Guid ID {
		get {
			return this._fld__ID;}
		set {
			// ID is the second part of the primary key. Create fills it with a new Guid when it is
			// still empty.
			OdbClassHelper.CheckCPAssign(this, "ID", _fld__ID, value);
			this._fld__ID = value;
			this.FirePropertyChanged("ID");}}
			
	[Index("Name_idx", Unique=true, Order=1)]
	[StringValue(Length=250)]
	public virtual string Name {
		get {
			return this._fld__Name;}
		set {
			// The unique Name_idx index combines Application and Name. VerifyObject additionally
			// rejects case-insensitive duplicates among the provider's libraries.
			OdbClassHelper.CheckAssign(this, "Name", _fld__Name, value);
			this._fld__Name = value;
			this.FirePropertyChanged("Name");}}
			
	[LongValue()]
	public virtual long MaxSize {
		get {
			return this._fld__MaxSize;}
		set {
			OdbClassHelper.CheckAssign(this, "MaxSize", _fld__MaxSize, value);
			this._fld__MaxSize = value;
			this.FirePropertyChanged("MaxSize");}}
			
	[LongValue()]
	public virtual long MaxFileSize {
		get {
			return this._fld__MaxFileSize;}
		set {
			OdbClassHelper.CheckAssign(this, "MaxFileSize", _fld__MaxFileSize, value);
			this._fld__MaxFileSize = value;
			this.FirePropertyChanged("MaxFileSize");}}
			
	[IntegerValue()]
	public virtual int MaxFiles {
		get {
			return this._fld__MaxFiles;}
		set {
			OdbClassHelper.CheckAssign(this, "MaxFiles", _fld__MaxFiles, value);
			this._fld__MaxFiles = value;
			this.FirePropertyChanged("MaxFiles");}}
			
	[StringValue(Length=256)]
	public virtual string TypeName {
		get {
			return this._fld__TypeName;}
		set {
			OdbClassHelper.CheckAssign(this, "TypeName", _fld__TypeName, value);
			this._fld__TypeName = value;
			this.FirePropertyChanged("TypeName");}}
			
	[StringValue(Length=256)]
	public virtual string Owner {
		get {
			return this._fld__Owner;}
		set {
			OdbClassHelper.CheckAssign(this, "Owner", _fld__Owner, value);
			this._fld__Owner = value;
			this.FirePropertyChanged("Owner");}}
			
	[BooleanValue(Nullable=true)]
	public virtual bool? LastModifiedDateEnabled {
		get {
			return this._fld__LastModifiedDateEnabled;}
		set {
			OdbClassHelper.CheckAssign(this, "LastModifiedDateEnabled", _fld__LastModifiedDateEnabled, value);
			this._fld__LastModifiedDateEnabled = value;
			this.FirePropertyChanged("LastModifiedDateEnabled");}}
			
	[BooleanValue(Nullable=true)]
	public virtual bool? ContentExpirationEnabled {
		get {
			return this._fld__ContentExpirationEnabled;}
		set {
			OdbClassHelper.CheckAssign(this, "ContentExpirationEnabled", _fld__ContentExpirationEnabled, value);
			this._fld__ContentExpirationEnabled = value;
			this.FirePropertyChanged("ContentExpirationEnabled");}}
			
	[EnumValue()]
	public virtual ExpirationOptions ExpirationOption {
		get {
			return this._fld__ExpirationOption;}
		set {
			OdbClassHelper.CheckAssign(this, "ExpirationOption", _fld__ExpirationOption, value);
			this._fld__ExpirationOption = value;
			this.FirePropertyChanged("ExpirationOption");}}
			
	[StringValue()]
	public virtual string ExpirationValue {
		get {
			return this._fld__ExpirationValue;}
		set {
			OdbClassHelper.CheckAssign(this, "ExpirationValue", _fld__ExpirationValue, value);
			this._fld__ExpirationValue = value;
			this.FirePropertyChanged("ExpirationValue");}}
			
	[UtcDateTimeValue]
	public virtual DateTime DateCreated {
		get {
			return this._fld__DateCreated;}
		set {
			OdbClassHelper.CheckAssign(this, "DateCreated", _fld__DateCreated, value);
			this._fld__DateCreated = value;
			this.FirePropertyChanged("DateCreated");}}
			
	[UtcDateTimeValue]
	public virtual DateTime DateModified {
		get {
			return this._fld__DateModified;}
		set {
			OdbClassHelper.CheckAssign(this, "DateModified", _fld__DateModified, value);
			this._fld__DateModified = value;
			this.FirePropertyChanged("DateModified");}}
			
	[BooleanValue()]
	public virtual bool RequireCaching {
		get {
			return this._fld__RequireCaching;}
		set {
			OdbClassHelper.CheckAssign(this, "RequireCaching", _fld__RequireCaching, value);
			this._fld__RequireCaching = value;
			this.FirePropertyChanged("RequireCaching");}}
			
	[IntegerValue()]
	public virtual int CacheDuration {
		get {
			return this._fld__CacheDuration;}
		set {
			OdbClassHelper.CheckAssign(this, "CacheDuration", _fld__CacheDuration, value);
			// A value above zero turns caching on through the CacheSettings property. Zero or less
			// turns it off.
			this._fld__CacheDuration = value;
			this.FirePropertyChanged("CacheDuration");}}
			
	[BooleanValue()]
	public virtual bool CacheSlidingExpiration {
		get {
			return this._fld__CacheSlidingExpiration;}
		set {
			OdbClassHelper.CheckAssign(this, "CacheSlidingExpiration", _fld__CacheSlidingExpiration, value);
			this._fld__CacheSlidingExpiration = value;
			this.FirePropertyChanged("CacheSlidingExpiration");}}
	#endregion

	/***********************************************************************/
	// NObj notification of change for the databinding architecture
	/***********************************************************************/
	#region PropertyChanged event and FirePropertyChanged method
	/// <summary>
	/// This event can be registered to catch changes to the persistent properties
	/// of this Library instance.
	/// </summary>
	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// This method raises the PropertyChanged event.
	/// </summary>
	/// <remarks> You should never call this method.</remarks>
	public virtual void FirePropertyChanged(string propertyName) {
		// Every persistent setter calls this after storing the new value, so handlers observe the
		// updated field.
		OdbClassHelper.PropertyChanged(this.PropertyChanged, this, propertyName);
	}
	#endregion

	/***********************************************************************/
	// NObj object key methods
	/***********************************************************************/
	#region NObj object key methods
	public class PrimaryKey : ObKey {
		/// <summary>
		/// Primary key values, in the same order that Keys returns them and that the ObKey
		/// constructor reads them: Application first, then ID.
		/// </summary>
		private string f__Application;
		private Guid f__ID;

		public PrimaryKey(OdbDataProvider _provider,
			string p__Application,
			Guid p__ID)
			: base(_provider) {
			this.f__Application = p__Application;
			this.f__ID = p__ID;
		}
		/// <summary>
		/// Copies the values from another key. The cast throws if that key's array does not hold a
		/// string and then a Guid at positions 0 and 1.
		/// </summary>
		public PrimaryKey(ObKey key)
			: base(key) {
			object[] keys = key.Keys();
			f__Application = (string)keys[0];
			f__ID = (Guid)keys[1];
		}
		/// <summary>
		/// Builds the key used when the object has no usable identity yet, as returned by
		/// GetPrimaryKey.
		/// </summary>
		public PrimaryKey(OdbDataProvider _provider, DBNull _null) : base(_provider, _null) {}
		protected override bool KeysEqual(ObKey key) {
			// Both parts must match. Application is compared with string equality, which is
			// case-sensitive.
			return (this.f__Application == ((PrimaryKey)key).f__Application) && (this.f__ID == ((PrimaryKey)key).f__ID);
		}
		protected override int KeysHash() {
			// Combines both parts' hashes, so equal keys hash equally. A key whose Application is
			// null throws here.
			return ObKey.AddHash(this.f__Application.GetHashCode(), this.f__ID.GetHashCode());
		}
		public override Object[] Keys() {
			Object[] array = new Object[2];
			array[0] = this.f__Application;
			array[1] = this.f__ID;
			return array;
		}
	}
	ObKey IOdbClass.GetPrimaryKey() {
		// Without an application or with an empty ID the object has no identity, and a null key is
		// returned instead of a partial one.
		if ((this._fld__Application == null) || (this._fld__ID == Guid.Empty)) {
			return new PrimaryKey(this.nn_provider, DBNull.Value);
		}
		return new PrimaryKey(this.nn_provider,this._fld__Application,this._fld__ID);
	}
	#endregion

	/***********************************************************************/
	// NObj data server methods
	/***********************************************************************/
	#region NObj data server methods

	IOdbView IOdbView.LoadDSData(OdbSerializationLoad serInfo) {
		// Loading happens in three steps, in this order: begin, fill fields, end. The end step
		// returns the view to use and sets state, transaction, provider and cache through the
		// refs.
		OdbClassHelper.BeginLoadClass(this, serInfo);
		this.nn_LoadDSData(serInfo);
		return OdbClassHelper.EndLoadClass(this, serInfo, ref this.nn_state, ref this.nn_transaction, ref this.nn_provider, ref this.nn_cache);
	}
	protected virtual void nn_LoadDSData(OdbSerializationLoad serInfo) {
		// Each column is read twice. The false read fills the current field and the true read
		// fills the original, so after a plain load both usually match.
		this._fld__Application = (string) serInfo.GetValue("Application", false);
		this._org__Application = (string) serInfo.GetValue("Application", true);
		this._fld__ID = GuidValueAttribute.ValueFromDS(serInfo.GetValue("ID", false));
		this._org__ID = GuidValueAttribute.ValueFromDS(serInfo.GetValue("ID", true));
		this._fld__Name = (string) serInfo.GetValue("Name", false);
		this._org__Name = (string) serInfo.GetValue("Name", true);
		this._fld__MaxSize = LongValueAttribute.ValueFromDS(serInfo.GetValue("MaxSize", false));
		this._org__MaxSize = LongValueAttribute.ValueFromDS(serInfo.GetValue("MaxSize", true));
		this._fld__MaxFileSize = LongValueAttribute.ValueFromDS(serInfo.GetValue("MaxFileSize", false));
		this._org__MaxFileSize = LongValueAttribute.ValueFromDS(serInfo.GetValue("MaxFileSize", true));
		this._fld__MaxFiles = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("MaxFiles", false));
		this._org__MaxFiles = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("MaxFiles", true));
		this._fld__TypeName = (string) serInfo.GetValue("TypeName", false);
		this._org__TypeName = (string) serInfo.GetValue("TypeName", true);
		this._fld__Owner = (string) serInfo.GetValue("Owner", false);
		this._org__Owner = (string) serInfo.GetValue("Owner", true);
		this._fld__LastModifiedDateEnabled = BooleanValueAttribute.NullableValueFromDS(serInfo.GetValue("LastModifiedDateEnabled", false));
		this._org__LastModifiedDateEnabled = BooleanValueAttribute.NullableValueFromDS(serInfo.GetValue("LastModifiedDateEnabled", true));
		this._fld__ContentExpirationEnabled = BooleanValueAttribute.NullableValueFromDS(serInfo.GetValue("ContentExpirationEnabled", false));
		this._org__ContentExpirationEnabled = BooleanValueAttribute.NullableValueFromDS(serInfo.GetValue("ContentExpirationEnabled", true));
		// The enum is stored as its underlying integer, which SaveDSData writes with an int cast.
		this._fld__ExpirationOption = (ExpirationOptions) EnumValueAttribute.ValueFromDS(serInfo.GetValue("ExpirationOption", false));
		this._org__ExpirationOption = (ExpirationOptions) EnumValueAttribute.ValueFromDS(serInfo.GetValue("ExpirationOption", true));
		this._fld__ExpirationValue = (string) serInfo.GetValue("ExpirationValue", false);
		this._org__ExpirationValue = (string) serInfo.GetValue("ExpirationValue", true);
		this._fld__DateCreated = UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateCreated", false));
		this._org__DateCreated = UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateCreated", true));
		this._fld__DateModified = UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateModified", false));
		this._org__DateModified = UtcDateTimeValueAttribute.ValueFromDS(serInfo.GetValue("DateModified", true));
		this._fld__RequireCaching = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("RequireCaching", false));
		this._org__RequireCaching = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("RequireCaching", true));
		this._fld__CacheDuration = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("CacheDuration", false));
		this._org__CacheDuration = IntegerValueAttribute.ValueFromDS(serInfo.GetValue("CacheDuration", true));
		this._fld__CacheSlidingExpiration = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("CacheSlidingExpiration", false));
		this._org__CacheSlidingExpiration = BooleanValueAttribute.ValueFromDS(serInfo.GetValue("CacheSlidingExpiration", true));
	}
	void IOdbView.LoadedDSData(GroupLoader loader) {
		// Forwards to the overridable hook, which is empty here.
		this.nn_LoadedDSData(loader);
	}
	protected virtual void nn_LoadedDSData(GroupLoader loader) {}
	
	void IOdbView.SaveDSData(OdbSerializationSave serInfo) {
		// The helper runs before the column values are written.
		OdbClassHelper.SaveClass(this, serInfo);
		this.nn_SaveDSData(serInfo);
	}
	protected virtual void nn_SaveDSData(OdbSerializationSave serInfo) {
		// Both the current and the original value go to the serializer with each column. This lets
		// the data layer tell which columns changed and what the row held before.
		serInfo.SetValue("Application", this, this._fld__Application,this._org__Application, typeof(string));
		serInfo.SetValue("ID", this, GuidValueAttribute.ValueToDS(this._fld__ID),GuidValueAttribute.ValueToDS(this._org__ID), typeof(System.Guid));
		serInfo.SetValue("Name", this, this._fld__Name,this._org__Name, typeof(string));
		serInfo.SetValue("MaxSize", this, LongValueAttribute.ValueToDS(this._fld__MaxSize),LongValueAttribute.ValueToDS(this._org__MaxSize), typeof(long));
		serInfo.SetValue("MaxFileSize", this, LongValueAttribute.ValueToDS(this._fld__MaxFileSize),LongValueAttribute.ValueToDS(this._org__MaxFileSize), typeof(long));
		serInfo.SetValue("MaxFiles", this, IntegerValueAttribute.ValueToDS(this._fld__MaxFiles),IntegerValueAttribute.ValueToDS(this._org__MaxFiles), typeof(int));
		serInfo.SetValue("TypeName", this, this._fld__TypeName,this._org__TypeName, typeof(string));
		serInfo.SetValue("Owner", this, this._fld__Owner,this._org__Owner, typeof(string));
		serInfo.SetValue("LastModifiedDateEnabled", this, BooleanValueAttribute.SaveAsBool(this._fld__LastModifiedDateEnabled),BooleanValueAttribute.SaveAsBool(this._org__LastModifiedDateEnabled), typeof(bool));
		serInfo.SetValue("ContentExpirationEnabled", this, BooleanValueAttribute.SaveAsBool(this._fld__ContentExpirationEnabled),BooleanValueAttribute.SaveAsBool(this._org__ContentExpirationEnabled), typeof(bool));
		// Written as a plain int, matching the integer read back through EnumValueAttribute in
		// nn_LoadDSData.
		serInfo.SetValue("ExpirationOption", this, (int)this._fld__ExpirationOption,(int)this._org__ExpirationOption, typeof(int));
		serInfo.SetValue("ExpirationValue", this, this._fld__ExpirationValue,this._org__ExpirationValue, typeof(string));
		serInfo.SetValue("DateCreated", this, UtcDateTimeValueAttribute.ValueToDS(this._fld__DateCreated),UtcDateTimeValueAttribute.ValueToDS(this._org__DateCreated), typeof(DateTime));
		serInfo.SetValue("DateModified", this, UtcDateTimeValueAttribute.ValueToDS(this._fld__DateModified),UtcDateTimeValueAttribute.ValueToDS(this._org__DateModified), typeof(DateTime));
		serInfo.SetValue("RequireCaching", this, BooleanValueAttribute.SaveAsBool(this._fld__RequireCaching),BooleanValueAttribute.SaveAsBool(this._org__RequireCaching), typeof(bool));
		serInfo.SetValue("CacheDuration", this, IntegerValueAttribute.ValueToDS(this._fld__CacheDuration),IntegerValueAttribute.ValueToDS(this._org__CacheDuration), typeof(int));
		serInfo.SetValue("CacheSlidingExpiration", this, BooleanValueAttribute.SaveAsBool(this._fld__CacheSlidingExpiration),BooleanValueAttribute.SaveAsBool(this._org__CacheSlidingExpiration), typeof(bool));
	}
	#endregion

	/***********************************************************************/
	// NObj create, undelete and attach object methods
	/***********************************************************************/
	#region NObj create, undelete and attach methods
	/// <summary>
	/// This method creates a new instance of the <see langword='Library'/>
	/// class as a persistent capable class.
	/// </summary>
	/// <param name="tran">An optional Transaction object associated with the
	/// created instance, if this is 'null', the instance is associated with the
	/// default transaction context.</param>
	/// <param name="provider">An optional OdbDataProvider object associated with the
	/// created instance, if this is 'null', the instance is associated with the
	/// default data provider.</param>
	/// <param name="cache">An optional ObDataCache object associated with the
	/// created instance, if this is 'null', the instance is associated with the
	/// default cache.</param>
	/// <remarks> You should never call this method instead use a constructor.</remarks>
	public virtual void Create(Transaction tran, OdbDataProvider provider, ObDataCache cache){
		// An object created without an ID gets a fresh Guid, so the primary key is complete before
		// the create helper runs.
		if (this._fld__ID == Guid.Empty) {
			this._fld__ID = Guid.NewGuid();
		}

		// Marks every current value as the original, so the new object starts with nothing pending
		// and an undo returns it to these values.
		this.nn_committed();
		OdbClassHelper.CreateClass(this, tran, provider, cache, ref this.nn_state, ref this.nn_provider, ref this.nn_cache);
	}
	void IOdbClass.Undelete() {
		// Restores the object from its deleted state through the helper, which updates nn_state by
		// ref.
		OdbClassHelper.UndeleteClass(this, ref this.nn_state);
	}
	void IOdbView.Attach(OdbDataProvider provider, ObDataCache cache) {
		// Binds the object to a provider and cache and updates the state, provider and cache
		// fields by ref.
		OdbClassHelper.AttachProvider(this, provider, cache, ref this.nn_state, ref this.nn_provider, ref this.nn_cache);
	}
	#endregion
	
	/***********************************************************************/
	// NObj delete object methods
	/***********************************************************************/
	#region NObj delete objecy methods
	/// <summary>
	/// This methods deletes the <see langword='Library' />
	/// class instance and makes it no longer accessable by any object.
	/// </summary>
	/// <remarks> You should never call this method instead use the Delete
	/// method from Transaction class. </remarks>
	public virtual void Delete() {
		// The overridable hook runs first, while the object's state is still unchanged by the
		// delete helper.
		this.nn_DeleteObject();
		OdbClassHelper.DeleteClass(this, ref this.nn_state);
	}
	protected virtual void nn_DeleteObject(){}
	#endregion

	/***********************************************************************/
	// NObj verify and transaction methods
	/***********************************************************************/
	#region NObj verify and transaction methods
	/// <summary>
	/// This method verifies the consistency of the instance data and
	/// throws ObjectConsistencyExceptions if any data constraints are
	/// violated.
	/// </summary>
	/// <remarks>You should never call this method directly</remarks>
	void IOdbClass.BeginCommit() {
		// The helper checks run before the length checks in nn_verifyData. Any failure throws and
		// stops the commit.
		OdbClassHelper.VerifyClass(this);
		this.nn_verifyData();
	}

	/// <summary>
	/// These limits repeat the StringValue lengths on the properties. A change to one of them must
	/// be made in both places.
	/// </summary>
	protected virtual void nn_verifyData(){
		// Check the specified maximum Length of Application.
		if (this.Application != null && this.Application.Length > 50) {
			throw new LengthException("Application", 50);
		}
		// Check the specified maximum Length of Name.
		if (this.Name != null && this.Name.Length > 250) {
			throw new LengthException("Name", 250);
		}
		// Check the specified maximum Length of TypeName.
		if (this.TypeName != null && this.TypeName.Length > 256) {
			throw new LengthException("TypeName", 256);
		}
		// Check the specified maximum Length of Owner.
		if (this.Owner != null && this.Owner.Length > 256) {
			throw new LengthException("Owner", 256);
		}
	}

	/// <summary>
	/// This methods adds the <see langword='Library' />
	/// class instance to the passed Transaction instance..
	/// </summary>
	/// <param name="tran">The transaction instance this instance
	/// will be added to.</param>
	/// <remarks>You should never call this method directly</remarks>
	void IOdbClass.Join(Transaction tran) {
		// The helper sets nn_transaction and nn_state by ref. DeleteObject relies on this through
		// the IOdbClass interface when it joins items.
		OdbClassHelper.JoinTransaction(this, tran, ref this.nn_transaction, ref this.nn_state);
	}

	/// <summary>
	/// This methods removes the <see langword='Library' />
	/// class instance from the passed Transaction instance..
	/// </summary>
	/// <param name="tran">The transaction instance this instance
	/// will be removed from.</param>
	/// <remarks>You should never call this method directly</remarks>
	void IOdbClass.Leave(Transaction tran, bool undo) {
		// The helper runs before the values are touched. After that, undo rolls the current values
		// back and a commit accepts them as the new originals.
		OdbClassHelper.LeaveTransaction(this, tran, undo, ref this.nn_transaction, ref this.nn_state);
		if (undo) {
			this.nn_undo();
		}else {
			this.nn_committed();
		}
	}
	/// <summary>
	/// Reverts every current value to its original. Lazily built wrappers such as libraryExp and
	/// the cached provider are not reset.
	/// </summary>
	protected virtual void nn_undo() {
		this._fld__Application = this._org__Application;
		this._fld__ID = this._org__ID;
		this._fld__Name = this._org__Name;
		this._fld__MaxSize = this._org__MaxSize;
		this._fld__MaxFileSize = this._org__MaxFileSize;
		this._fld__MaxFiles = this._org__MaxFiles;
		this._fld__TypeName = this._org__TypeName;
		this._fld__Owner = this._org__Owner;
		this._fld__LastModifiedDateEnabled = this._org__LastModifiedDateEnabled;
		this._fld__ContentExpirationEnabled = this._org__ContentExpirationEnabled;
		this._fld__ExpirationOption = this._org__ExpirationOption;
		this._fld__ExpirationValue = this._org__ExpirationValue;
		this._fld__DateCreated = this._org__DateCreated;
		this._fld__DateModified = this._org__DateModified;
		this._fld__RequireCaching = this._org__RequireCaching;
		this._fld__CacheDuration = this._org__CacheDuration;
		this._fld__CacheSlidingExpiration = this._org__CacheSlidingExpiration;
	}
	/// <summary>
	/// Accepts the current values as the new baseline. Create and a committing Leave call this, and
	/// after it SaveDSData writes identical current and original values.
	/// </summary>
	protected virtual void nn_committed() {
		this._org__Application = this._fld__Application;
		this._org__ID = this._fld__ID;
		this._org__Name = this._fld__Name;
		this._org__MaxSize = this._fld__MaxSize;
		this._org__MaxFileSize = this._fld__MaxFileSize;
		this._org__MaxFiles = this._fld__MaxFiles;
		this._org__TypeName = this._fld__TypeName;
		this._org__Owner = this._fld__Owner;
		this._org__LastModifiedDateEnabled = this._fld__LastModifiedDateEnabled;
		this._org__ContentExpirationEnabled = this._fld__ContentExpirationEnabled;
		this._org__ExpirationOption = this._fld__ExpirationOption;
		this._org__ExpirationValue = this._fld__ExpirationValue;
		this._org__DateCreated = this._fld__DateCreated;
		this._org__DateModified = this._fld__DateModified;
		this._org__RequireCaching = this._fld__RequireCaching;
		this._org__CacheDuration = this._fld__CacheDuration;
		this._org__CacheSlidingExpiration = this._fld__CacheSlidingExpiration;
	}
	#endregion

	/***********************************************************************/
	// NObj foreign key methods
	/***********************************************************************/
	#region NObj foreign key methods
	ObKey IOdbClass.GetForeignKey(int index) {
		return this.nn_GetForeignKey(index);
	}
	ObKey IOdbClass.GetForeignKey(Type keyType) {
		return this.nn_GetForeignKey(keyType);
	}
	/// <summary>
	/// Library has no foreign keys, so both lookups return null for any index or type.
	/// </summary>
	protected virtual ObKey nn_GetForeignKey(int index) { return null; }
	protected virtual ObKey nn_GetForeignKey(Type keyType) { return null; }
	#endregion
#endregion // wizard: NObj class IOdbClass interface


}
}
