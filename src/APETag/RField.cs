/*
 * Plain holder for one field's name, raw value bytes, a stored length and flags.
 */
namespace APETag
{
    public class RField
    {  
        public int ValueLength { get; set; }         
        public int Flags { get; set; }               
        public string Name { get; set; }         
        public byte[] Value { get; set; }
    }
} 
