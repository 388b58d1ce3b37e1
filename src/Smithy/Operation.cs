/*
 * Defines a Term subtype that keeps a private list of operand Terms.
 */
using System.Collections.Generic;

namespace Smithy
{
    public class Operation : Term
    {
        private List<Term> operands;


        public Operation()
        {

        }
    }
}
