namespace Lormerio.CprManager
{
    /// <summary>
    /// Pairs a display name with its integer setting so pick lists show text while the program
    /// reads the number.
    /// </summary>
    public class CprNameValue
    {
        private string m_name;
        private int m_value;

        public CprNameValue(string name, int value)
        {
            m_name = name;
            m_value = value;
        }

        // So we'll see our name when it's in a combobox list
        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Both fields are set only in the constructor, so a pair never changes after creation.
        /// </summary>
        public string Name { get { return m_name; } }
        public int Value { get { return m_value; } }
    }
}
