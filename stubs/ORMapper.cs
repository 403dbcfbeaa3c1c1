// Stand-in for the object-relational mapper Nolics.ORMapper.Base, which can't be had here: an
// in-memory store with transactions, holding only what the persistent classes of the module call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Nolics.ORMapper.Base
{
    public enum OdbObjectStates { Created, Committed, Transent, Deleted }

    public enum NControlPropertyTypes { Input }

    public class DataSourceAttribute : Attribute { }

    public class NObjectAttribute : Attribute
    {
        public string TableName { get; set; }
    }

    public class StringValueAttribute : Attribute
    {
        public int Length { get; set; }
    }

    public class IndexAttribute : Attribute
    {
        public IndexAttribute(string name) { Name = name; }
        public string Name { get; }
        public bool Unique { get; set; }
        public int Order { get; set; }
    }

    public class NControlPropertyAttribute : Attribute
    {
        public NControlPropertyAttribute(NControlPropertyTypes type) { Type = type; }
        public NControlPropertyTypes Type { get; }
        public int Ordinal { get; set; }
    }

    /// <summary>Converts a column value to and from its stored form; null or DBNull reads as default.</summary>
    public abstract class ValueAttribute<T> : Attribute
    {
        public static object ValueToDS(T value) { return value; }

        public static T ValueFromDS(object value)
        {
            return value == null || value is DBNull ? default : (T)Convert.ChangeType(value, typeof(T));
        }
    }

    public class GuidValueAttribute : ValueAttribute<Guid>
    {
        public bool AutoGenGUID { get; set; }
    }

    public class LongValueAttribute : ValueAttribute<long> { }

    public class IntegerValueAttribute : ValueAttribute<int> { }

    public class EnumValueAttribute : ValueAttribute<int> { }

    public class BooleanValueAttribute : ValueAttribute<bool>
    {
        public bool Nullable { get; set; }

        public static object SaveAsBool(bool? value) { return value.HasValue ? value.Value : DBNull.Value; }

        public static bool? NullableValueFromDS(object value) { return value as bool?; }
    }

    public interface IOdbClass
    {
        OdbObjectStates CurrentState { get; }
        Transaction CurrentTransaction { get; }
        void Create(Transaction tran, OdbDataProvider provider, ObDataCache cache);
        void Delete();
        void Undelete();
        void BeginCommit();
        void Join(Transaction tran);
        void Leave(Transaction tran, bool undo);
        ObKey GetPrimaryKey();
        ObKey GetForeignKey(int index);
        ObKey GetForeignKey(Type keyType);
    }

    public interface IOdbView
    {
        OdbDataProvider Provider { get; }
        ObDataCache Cache { get; }
        IOdbView LoadDSData(OdbSerializationLoad serInfo);
        void LoadedDSData(GroupLoader loader);
        void SaveDSData(OdbSerializationSave serInfo);
        void Attach(OdbDataProvider provider, ObDataCache cache);
    }

    public interface IOdbEventCreate { void CreateObject(OdbDataProvider provider); }

    public interface IOdbEventVerify { void VerifyObject(); }

    public interface IOdbEventDelete { void DeleteObject(); }

    public class ObDataCache { }

    public class GroupLoader { }

    /// <summary>A named store; each row is the saved columns of one object under its primary key.</summary>
    public class OdbDataProvider
    {
        internal readonly Dictionary<ObKey, OdbSerializationSave> Rows = new Dictionary<ObKey, OdbSerializationSave>();

        public OdbDataProvider(string name) { Name = name; }

        public string Name { get; }
    }

    public abstract class ObKey
    {
        protected ObKey(OdbDataProvider provider) { Provider = provider; }
        protected ObKey(ObKey key) { Provider = key.Provider; IsNull = key.IsNull; }
        protected ObKey(OdbDataProvider provider, DBNull value) { Provider = provider; IsNull = true; }

        public OdbDataProvider Provider { get; }
        public bool IsNull { get; }

        protected abstract bool KeysEqual(ObKey key);
        protected abstract int KeysHash();
        public abstract object[] Keys();

        public static int AddHash(int hash, int next) { return unchecked(hash * 31 + next); }

        public override bool Equals(object obj)
        {
            ObKey key = obj as ObKey;
            return key != null && key.GetType() == GetType() && !IsNull && !key.IsNull && KeysEqual(key);
        }

        public override int GetHashCode() { return IsNull ? 0 : KeysHash(); }
    }

    public class LengthException : Exception
    {
        public LengthException(string field, int length)
            : base(field + " is longer than " + length + " characters.") { }
    }

    public class OdbSerializationSave
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        internal OdbSerializationSave(Type table) { Table = table; }

        internal Type Table { get; }

        public void SetValue(string name, object owner, object current, object original, Type type)
        {
            Values[name] = current;
        }
    }

    public class OdbSerializationLoad
    {
        private readonly OdbSerializationSave row;

        internal OdbSerializationLoad(OdbDataProvider provider, OdbSerializationSave row)
        {
            Provider = provider;
            this.row = row;
        }

        internal OdbDataProvider Provider { get; }

        /// <summary>A loaded row is unchanged, so its original and current values are the stored one.</summary>
        public object GetValue(string name, bool original)
        {
            object value;
            return row.Values.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>While open, the default transaction: new persistent objects join it.</summary>
    public class Transaction
    {
        internal static Transaction Current;
        private readonly List<IOdbClass> objects = new List<IOdbClass>();

        public Transaction(OdbDataProvider provider)
        {
            Provider = provider;
            Current = this;
        }

        public OdbDataProvider Provider { get; }

        public void Join(IOdbClass obj)
        {
            objects.Add(obj);
            obj.Join(this);
        }

        public void Leave(IOdbClass obj)
        {
            objects.Remove(obj);
            obj.Leave(this, false);
        }

        /// <summary>
        /// Checks every object before anything is written; a failed check leaves the transaction
        /// open for Rollback.
        /// </summary>
        public void Commit()
        {
            foreach (IOdbClass obj in objects)
            {
                if (obj.CurrentState == OdbObjectStates.Deleted)
                {
                    continue;
                }
                obj.BeginCommit();
                (obj as IOdbEventVerify)?.VerifyObject();
                if (obj.GetPrimaryKey().IsNull)
                {
                    throw new InvalidOperationException("An object without a primary key can't be stored.");
                }
            }
            foreach (IOdbClass obj in objects)
            {
                if (obj.CurrentState == OdbObjectStates.Deleted)
                {
                    Provider.Rows.Remove(obj.GetPrimaryKey());
                    continue;
                }
                OdbSerializationSave row = new OdbSerializationSave(obj.GetType());
                ((IOdbView)obj).SaveDSData(row);
                Provider.Rows[obj.GetPrimaryKey()] = row;
            }
            Close(false);
        }

        public void Rollback() { Close(true); }

        private void Close(bool undo)
        {
            foreach (IOdbClass obj in objects)
            {
                obj.Leave(this, undo);
            }
            objects.Clear();
            if (Current == this)
            {
                Current = null;
            }
        }
    }

    /// <summary>Every stored T of a data provider, loaded without running T's constructor.</summary>
    public class Query<T> where T : IOdbView
    {
        public List<T> Execute(OdbDataProvider provider)
        {
            List<T> result = new List<T>();
            foreach (OdbSerializationSave row in provider.Rows.Values)
            {
                if (row.Table == typeof(T))
                {
                    T obj = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
                    result.Add((T)obj.LoadDSData(new OdbSerializationLoad(provider, row)));
                }
            }
            return result;
        }
    }

    /// <summary>The runtime's part of a persistent class's life: creation, loading, states and transactions.</summary>
    public static class OdbClassHelper
    {
        public static void ContructClass(IOdbClass obj) { obj.Create(null, null, null); }

        public static void CreateClass(IOdbClass obj, Transaction tran, OdbDataProvider provider, ObDataCache cache,
            ref OdbObjectStates state, ref OdbDataProvider objProvider, ref ObDataCache objCache)
        {
            tran = tran ?? Transaction.Current;
            objProvider = provider ?? tran?.Provider;
            objCache = cache;
            state = OdbObjectStates.Created;
            tran?.Join(obj);
            (obj as IOdbEventCreate)?.CreateObject(objProvider);
        }

        public static void AttachProvider(object obj, OdbDataProvider provider, ObDataCache cache,
            ref OdbObjectStates state, ref OdbDataProvider objProvider, ref ObDataCache objCache)
        {
            objProvider = provider;
            objCache = cache;
        }

        public static void BeginLoadClass(object obj, OdbSerializationLoad serInfo) { }

        public static IOdbView EndLoadClass(IOdbView obj, OdbSerializationLoad serInfo, ref OdbObjectStates state,
            ref Transaction tran, ref OdbDataProvider provider, ref ObDataCache cache)
        {
            state = OdbObjectStates.Committed;
            tran = null;
            provider = serInfo.Provider;
            cache = null;
            return obj;
        }

        public static void SaveClass(object obj, OdbSerializationSave serInfo) { }

        public static void VerifyClass(object obj) { }

        public static void CheckAssign(object obj, string name, object oldValue, object newValue) { }

        public static void CheckCPAssign(object obj, string name, object oldValue, object newValue) { }

        public static void PropertyChanged(PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Runs the object's delete handler while its state is intact, then marks it deleted.</summary>
        public static void DeleteClass(object obj, ref OdbObjectStates state)
        {
            (obj as IOdbEventDelete)?.DeleteObject();
            state = OdbObjectStates.Deleted;
        }

        public static void UndeleteClass(object obj, ref OdbObjectStates state) { state = OdbObjectStates.Committed; }

        public static void JoinTransaction(object obj, Transaction tran, ref Transaction objTran, ref OdbObjectStates state)
        {
            objTran = tran;
        }

        /// <summary>Undo brings a deleted object back; a commit makes any other one Committed.</summary>
        public static void LeaveTransaction(object obj, Transaction tran, bool undo, ref Transaction objTran, ref OdbObjectStates state)
        {
            objTran = null;
            if (undo == (state == OdbObjectStates.Deleted))
            {
                state = OdbObjectStates.Committed;
            }
        }
    }
}
