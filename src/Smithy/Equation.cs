namespace Smithy
{
    /// <summary>
    /// Holds two Terms. Only the left side can be read from outside.
    /// </summary>
    class Equation
    {
        private Term rightHandSide { get; set; }
        public Term leftHandSide { get; set; }

        public Equation(Term lhs, Term rhs)
        {
            this.leftHandSide = lhs;
            this.rightHandSide = rhs;
        }
        /* generally used in order to swap the side with an unknown on it
         * to the left hand side (that is, make the left side the side with
         * an unknown in it).
         */
        public void swapSides()
        {
            // Swaps the sides in place, so calling it twice restores the original order.
            Term temp = this.leftHandSide;
            this.leftHandSide = this.rightHandSide;
            this.rightHandSide = temp;
        }
        public override string ToString()
        {
            return (this.leftHandSide.ToString()) + " = " + (this.rightHandSide.ToString());
        }
    }
}
