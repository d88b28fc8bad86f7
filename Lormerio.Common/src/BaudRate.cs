namespace Lormerio.Common
{
    /// <summary>
    /// Standard baud rate selection values
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum BaudRate
	{
        /// <summary>
        /// 300 baud
        /// </summary>
        _300 = 300,
        /// <summary>
        /// 600 baud
        /// </summary>
        _600 = 600,
        /// <summary>
        /// 1200 baud
        /// </summary>
        _1200 = 1200,
        /// <summary>
        /// 2400 baud
        /// </summary>
        _2400 = 2400,
        /// <summary>
        /// 4800 baud
        /// </summary>
        _4800 = 4800,
        /// <summary>
        /// 9600 baud
        /// </summary>
        _9600 = 9600,

        /// <summary>
        /// 19200 baud
        /// </summary>
        _19200 = 19200,

        /// <summary>
        /// 38400 baud
        /// </summary>
        _38400 = 38400,

        /// <summary>
        /// 57600 baud
        /// </summary>
        _57600 = 57600,

        /// <summary>
        /// 115200 baud
        /// </summary>
        _115200 = 115200,

        /// <summary>
        /// 230400 baud
        /// </summary>
        _230400 = 230400,

        /// <summary>
        /// 460800 baud
        /// </summary>
        _460800 = 460800,

        /// <summary>
        /// 921600 baud
        /// </summary>
        _921600 = 921600

	};

}
