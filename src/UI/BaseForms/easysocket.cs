namespace easy_socket
{
    using System;
    using System.Net.Sockets;

    /// <summary>
    /// CLASS NAME III: Cchecksum
    /// TYPE: public
    /// PURPOSE: generates a checksum value for a given array of bytes
    /// </summary>
    /// COMMENTS: though this may work as a generator of checksum for packets, this is mainly used by the Csocket class.
    ///           It is accessible for checksum generation of certain packets
    ///           in case you don't want to  send the packet via the Csocket class.
    public class Cchecksum
    {
        /// <summary>
        /// METHOD ONE: checksum
        /// PURPOSE: generate checksum for the buffer
        /// PARAM: buffer - byte array containing the packet for which the checksum has to be generated
        /// RETURN: checksum - ushort generated checksum value in host order.
        /// COMMENTS: the returned value is in host order so you can't send that to your network directly
        ///           so you must convert it to network order first; but do not do that once you use this
        ///           to generate checksume for a packet as this is designed to convert the value.
        /// </summary>
        public static ushort checksum(byte[] buffer)
        {
            // Defaults to the byte-swapped (host order) result.
            return Cchecksum.checksum(buffer, false);
        }


        /// <summary>
        /// METHOD TWO: checksum
        /// PURPOSE: generate checksum for the buffer
        /// PARAMS: buffer - byte array converted from your packet
        ///         returned_value_in_network_order - if set to true then the reurned value will be the generated checksum
        ///                                           in network order ready to send in the socket
        ///                                           if set to false, then the returned value will be in host order and
        ///                                           probably will not work if you put it directly into the packet header.
        /// RETURN: a ushort value generated checksum.
        /// COMMENTS: The reason for the others is because this class is designed mainly for Csocket
        ///           and as a generic utility class for any other uses which could utilize checksum
        ///           on regards of packets.
        /// </summary>
        public static ushort checksum(byte[] buffer, bool returned_value_in_network_order)
        {
            // Each word is at most 65535, so the int cannot overflow for buffers up to 65,536
            // bytes (32768*65535 = 2,147,450,880).
            int sum = 0;

            // A null or empty buffer leaves the sum at 0, and the result is 0xFFFF in either
            // order.
            if (buffer != null)
            {
                // BitConverter reads words in machine byte order. Because the one's-complement sum
                // does not depend on byte order, only the final swap below changes with the flag.
                if (buffer.Length % 2 == 0)
                {
                    //if the byte array has even number of bytes
                    for (int i = 0; i < buffer.Length; i += 2)
                        sum += BitConverter.ToUInt16(buffer, i);
                }
                else
                {
                    //if the byte array has odd number of bytes
                    for (int i = 0; i < buffer.Length - 1; i += 2)
                        sum += BitConverter.ToUInt16(buffer, i);
                    // The odd last byte is added as a low-order value. On a little-endian machine
                    // this matches padding it with a zero byte.
                    sum += (int)buffer[buffer.Length - 1];
                }
            }
            //fold the carries twice and flip bits
            sum = (sum >> 16) + (sum & 0xffff);
            // The first fold turns 0x23456 into 0x3458. The second fold catches the carry the
            // first fold can make: 0x1FFFF becomes 0x10000, then 0x10001, whose low 16 bits are 1.
            sum += sum >> 16;
            // Complementing also sets the upper 16 bits; the final ushort cast drops them.
            sum = ~sum;

            //if you want the returned value to be in network order it's the function user's choice
            //if false then swap the bytes into host order.
            if (returned_value_in_network_order == false)
            {
                // Swaps the two bytes of the result, so 0x1234 comes back as 0x3412.
                byte o1, o2;
                o1 = (byte)((sum >> 8) & 255);
                o2 = (byte)(sum & 255);
                sum = (o2 << 8) + o1;
            }
            //return the value by converting it into ushort; what we have been dealing is 32 bit int value.
            return (ushort)sum;
        }
    }
}
