/*
 * Holds the list of template labels that the constructor fills. Each label starts with its
 * template number.
 */
using System.Collections.Generic;

namespace Core.Model
{
    public class Templates
    {
        public List<string> TemplateV10 { get; set; }
        
        public Templates()
        {
            // Each entry is the template number, a space, then a label, e.g. "25 Accelerometer &
            // Force". The number is the text before the first space.
            TemplateV10 = new List<string>() { "0 Accelerometer", "25 Accelerometer & Force", "100 Special Template", "101 Special Template" };
        }
    }
}
