// Stand-in for UniLua's value types as the game reads them (LuaTable, StkId, TValue) and the
// LuaDebug record its hook delegate names: a Lua table handed to C# is read into these.
namespace UniLua
{
    public class TValue
    {
        readonly double m_number;
        readonly object m_object;
        readonly bool m_isNumber;

        internal TValue(double number, object o)
        {
            m_number = number;
            m_object = o;
            m_isNumber = o == null;
        }

        public double NValue { get { return m_number; } }
        public object OValue { get { return m_object; } }

        public bool TtIsNumber()
        {
            return m_isNumber;
        }
    }

    public class StkId
    {
        internal StkId(TValue v)
        {
            V = v;
        }

        public TValue V { get; private set; }
    }

    public class LuaTable
    {
        readonly StkId[] m_array;

        internal LuaTable(StkId[] array)
        {
            m_array = array;
        }

        public int Length { get { return m_array.Length; } }

        // Keys 1..Length; an empty slot is null.
        public StkId GetInt(int key)
        {
            return key >= 1 && key <= m_array.Length ? m_array[key - 1] : null;
        }
    }

    public class LuaDebug
    {
    }
}
