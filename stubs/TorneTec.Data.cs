// Stand-in for TorneTec's data management (TorneTec.Hbc.Data, TorneTec.DataAccessInterface.Common),
// which is not to be had: accessors by name that keep a value for each object.
using System;
using System.Collections.Generic;

namespace TorneTec.DataAccessInterface.Common
{
    public interface IObjectBase
    {
    }

    public interface IDataAccessor<T>
    {
        T GetValue(IObjectBase obj);

        void SetValue(IObjectBase obj, T value);
    }
}

namespace TorneTec.Hbc.Data
{
    using TorneTec.DataAccessInterface.Common;

    public class ObjectBase : IObjectBase
    {
    }

    public class Access
    {
        public DataAspect DataAspect { get; } = new DataAspect();
    }

    public class DataAspect
    {
        private Dictionary<string, Object> accessors = new Dictionary<string, Object>();

        public IDataAccessor<T> GetDataAccessor<T>(string name)
        {
            if (!accessors.ContainsKey(name))
            {
                accessors.Add(name, new DataAccessor<T>());
            }

            return (IDataAccessor<T>)accessors[name];
        }

        private class DataAccessor<T> : IDataAccessor<T>
        {
            private Dictionary<IObjectBase, T> values = new Dictionary<IObjectBase, T>();

            public T GetValue(IObjectBase obj)
            {
                return values[obj];
            }

            public void SetValue(IObjectBase obj, T value)
            {
                values[obj] = value;
            }
        }
    }
}
