namespace App.Text
{
    /// <summary>
    /// Record that holds a single true or false flag read from text.
    /// </summary>
    internal class BoolRecord : CffRecord
    {
        private bool value;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolRecord"/> class.
        /// </summary>
        internal BoolRecord(ContentStreamSource source, uint code) : base(source, code) 
		{	
		}

        /// <summary>
        /// Gets the bool value.
        /// </summary>
        /// <returns>
        /// The bool value.
        /// </returns>
        internal bool Value()
        {
            return value;
        }

        internal override void ReadBody()
        {
            jbi();

            // At least four characters must remain, the length of the shorter literal, before the
            // first letter is read.
            if (jbe().izq() + 3 >= jbf())
            {
                throw new NamedItem(StringTable.ρ());
            }

            // default bool value
            value = false;

            // read bool value
            char ch = (char)jbe().izs();
            // Only the first letter is tested, and any letter other than T or t counts as false.
            if (ch == 'T' || ch == 't')
            {
                value = true;
                // increase position to end of true lexeme
                ContentStreamSource trueSource = jbe();
                // One character is already consumed, so three more finish a four-letter literal.
                trueSource.izr(trueSource.izq() + 3);
            }
            else
            {
                // increase position to end of false lexeme
                ContentStreamSource falseSource = jbe();
                if (falseSource.izq() + 3 >= jbf())
                {
                    throw new NamedItem(StringTable.ρ());
                }
                // Four more characters finish a five-letter literal.
                falseSource.izr(falseSource.izq() + 4);
            }

            jbi();

            // Moves the position on to the next record.
            jbq(jbn());
        }
    }
}
