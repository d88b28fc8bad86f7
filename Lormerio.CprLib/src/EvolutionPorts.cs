/*
 * Reads and writes an Evolution device's configuration by moving an XML config record over FTP. To
 * read, GetEvolutionPorts adds IP routes and calls GetEvolutionPortsViaXML. That method fetches
 * the file through GetXMLMemoryStream and walks it with a forward-only reader, filling the
 * caller's DevicePort with the device name, per-line port names and tunnel-accept local port
 * numbers; the routes are then removed. To write, SetEvolutionNamesViaXML builds a config record
 * holding the device name and one numbered line group per port name, and SetXMLMemoryStream
 * uploads it. Both FTP paths reset the login, then retry Open through promptPasswordEvent until it
 * succeeds or is cancelled.
 */
using System;
using System.Xml;

namespace Lormerio.CprLib
{
    /// <summary>
    /// Static methods and properties for dealing with Evolution device ports.
    /// </summary>
    public class EvolutionPorts
    {
        /// <summary>
        /// Event raised when a password is needed.
        /// </summary>
        public static event PromptPasswordHandler promptPasswordEvent;

        /// <summary>
        /// This routine gets info about an Evolution devices ports.
        /// </summary>
        /// <param name="device">The device to be queried.</param>
        /// <param name="devPort">Evolution port object to be filled in</param>
        /// <param name="options">Options holding the FTP timeouts.</param>
        /// <returns>The filled in port object.</returns>
        public static DevicePort GetEvolutionPorts(Device device, ref DevicePort devPort, Options options)
        {
            // The value returned by AddRoutes is handed back to DeleteRoutes once the query has
            // run, whether or not it succeeded.
            bool bRoutesAdded = IpRoute.AddRoutes(device);

            try
            {
                // devPort is filled in place. An exception from the query reaches the caller only
                // after the finally block has removed the routes.
                GetEvolutionPortsViaXML(device, ref devPort, options);
            }
            finally
            {
                IpRoute.DeleteRoutes(device, bRoutesAdded);
            }

            // The returned reference is the same DevicePort object that the caller passed in by
            // ref.
            return devPort;
            
        }


        /// <summary>
        /// This routine sets names for an Evolution devices ports.
        /// </summary>
        /// <param name="device">The device to be named.</param>
        /// <param name="deviceName">Device name</param>
        /// <param name="portNames">The desired port names</param>
        /// <param name="options">Options holding the FTP timeouts.</param>
        /// <returns>true if successful, false if not.</returns>
        public static bool SetEvolutionNamesViaXML(Device device, string deviceName, string[] portNames, Options options)
        {
            bool returnValue = false;
            // Line instances are numbered from 1, so the first entry of portNames is written as
            // instance 1. The reader stores instance N at index N-1, so names written here land in
            // the same slots when read back.
            int iLinePort = 1;

            try
            {
                // The initial capacity is 20 KiB; the MemoryStream grows beyond it if the record
                // is larger.
                System.IO.MemoryStream ms = new System.IO.MemoryStream(10 * 1024 * 2);

                System.Xml.XmlTextWriter textWriter = new XmlTextWriter(ms, System.Text.Encoding.ASCII);

                try
                {

                    textWriter.Formatting = Formatting.Indented;
                    textWriter.Indentation = 4;
                    // Passing true writes the XML declaration with standalone="yes".
                    textWriter.WriteStartDocument(true);


                    // For a device name "Dev" and portNames {"A","B"}, the resulting document is
                    // configrecord > configgroup name="device" > configitem name="long name" >
                    // value "Dev", followed by two configgroup name="line" elements with instance
                    // 1 and 2, each holding a configitem name="name" whose value is "A" or "B".
                    textWriter.WriteStartElement("configrecord");

                    //Device name
                    textWriter.WriteStartElement("configgroup");
                    textWriter.WriteAttributeString("name", "device");

                    textWriter.WriteStartElement("configitem");
                    textWriter.WriteAttributeString("name", "long name");

                    // WriteElementString escapes markup characters in deviceName, so a name
                    // containing '<' or '&' still produces well-formed XML.
                    textWriter.WriteElementString("value", deviceName);

                    textWriter.WriteEndElement();	//config item
                    textWriter.WriteEndElement();	//config group

                    //Port names
                    foreach (string name in portNames)
                    {
                        textWriter.WriteStartElement("configgroup");
                        textWriter.WriteAttributeString("name", "line");
                        // The instance attribute is the 1-based port number that the reader uses
                        // to index PortNames.
                        textWriter.WriteAttributeString("instance", iLinePort.ToString());

                        textWriter.WriteStartElement("configitem");
                        textWriter.WriteAttributeString("name", "name");

                        textWriter.WriteElementString("value", name);

                        textWriter.WriteEndElement();	//config item
                        textWriter.WriteEndElement();	//config group

                        iLinePort++;
                    }

                    textWriter.WriteEndElement();	//record 

                    textWriter.WriteEndDocument();

                    // Flush pushes the writer's buffered output into ms. Without it the stream
                    // could be missing the tail of the document when it is uploaded.
                    textWriter.Flush();

                    // The stream is rewound because SendStream reads from the current position,
                    // which is at the end after writing.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);

                    // SetXMLMemoryStream either returns true or throws. This method therefore
                    // reports failure through exceptions rather than by returning false.
                    returnValue = SetXMLMemoryStream(ms, device, options);

                }
                catch (Exception exc)
                {
                    throw exc;
                }
                finally
                {
                    // The stream and the writer are closed after the upload, on success and on
                    // failure alike.
                    ms.Close();
                    textWriter.Close();
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }

            return returnValue;
        }

        /// <summary>
        /// Uploads ms to the device as the firmware's Evolution config file. It returns true once
        /// SendStream returns, and every failure, including a cancelled password prompt, is thrown.
        /// </summary>
        static private bool SetXMLMemoryStream(System.IO.MemoryStream ms, Device device, Options options)
        {
            bool successful = false;

            FTPConnection ftp = new FTPConnection(device);
            // The timeouts are derived from Options: with FtpReadTimeout = 30, WaitTime becomes
            // 150 and ReadTimeout becomes 30000. Read and write timeouts are the option values
            // multiplied by 1000.
            ftp.WaitTime = options.FtpReadTimeout * 5;
            ftp.ReadTimeout = options.FtpReadTimeout * 1000;
            ftp.WriteTimeout = options.FtpWriteTimeout * 1000;

            // These flags are applied to the connection only after login has succeeded.
            bool Force200 = false;
            bool SkipSendRead = true;

            // The credentials are reset to fixed defaults on every call, so values a handler
            // supplied during an earlier call are not used for the first attempt.
            device.UserName = "admin";
            device.Password = "PASS";

            try
            {
                while (true)
                {
                    try
                    {
                        // Login repeats until Open succeeds or the handler returns Cancel. On each
                        // failure the handler gets the device and can change UserName and Password
                        // before the next attempt. With no handler the failure is thrown.
                        ftp.Open(device.IPAddrString, device.UserName, device.Password);
                        break;
                    }
                    catch (Exception exc)
                    {
                        exc = null;
                        if (promptPasswordEvent != null)
                        {
                            // A Cancel result ends the retry loop with an exception. Any other
                            // result retries Open with whatever UserName and Password the handler
                            // left on device.
                            if (promptPasswordEvent(device) == System.Windows.Forms.DialogResult.Cancel)
                            {
                                throw new Exception("User cancelled operation.");
                            }
                        }
                        else
                        {
                            // A bare throw rethrows the original login exception unchanged when no
                            // handler is attached.
                            throw;
                        }
                    }
                }

                ftp.Force200 = Force200;
                ftp.SkipSendRead = SkipSendRead;

                // The upload target name comes from device.FirmwareType.EvConfigFile and is sent
                // in ASCII transfer mode.
                ftp.SendStream(ms, device.FirmwareType.EvConfigFile,
                        FTPFileTransferType.ASCII);

                successful = true;

            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The connection is closed whether or not the upload succeeded.
                if (ftp.IsOpen)
                {
                    ftp.CloseNoWait();
                }
            }

            return successful;
        }

        /// <summary>
        /// GetEvolutionPortsViaXML
        /// </summary>
        /// <param name="device">The device to be queried.</param>
        /// <param name="devPort">Evolution port object to be filled in</param>
        /// <param name="options">Options holding the FTP timeouts.</param>
        static private void GetEvolutionPortsViaXML(Device device, ref DevicePort devPort, Options options)
        {
            try
            {
                System.IO.MemoryStream ms;

                // The whole config is downloaded into memory before parsing starts. The parse is a
                // single forward pass, and only entries present in the file overwrite fields of
                // devPort; everything else keeps the caller's values.
                ms = GetXMLMemoryStream(device, options);

                // Both a null stream and an empty file are reported as "No Configuration".
                if (ms == null)
                {
                    throw new Exception("No Configuration");
                }

                System.Xml.XmlTextReader textReader = new XmlTextReader(ms);
                // With the resolver set to null, the reader does not fetch external DTDs or
                // entities named in the downloaded file.
                textReader.XmlResolver = null;

                if (ms.Length == 0)
                {
                    throw new Exception("No Configuration");
                }

                try
                {
                    // Each configgroup start tag is dispatched by its name attribute. Each branch
                    // reads on until that group's end tag, so the outer loop resumes after the
                    // group. Groups with other names are passed over node by node.
                    while (textReader.Read())
                    {
                        if ((textReader.Name == "configgroup") && (textReader.NodeType == XmlNodeType.Element))
                        {
                            string name = textReader.GetAttribute("name");

                            if (name == "tunnel accept")
                            {
                                // A missing instance attribute converts to 0, while a non-numeric
                                // one throws a FormatException that aborts the whole parse. The
                                // "line" branch handles that case differently.
                                int iLine = Convert.ToInt32(textReader.GetAttribute("instance"));
                                while (textReader.Read())
                                {
                                    if ((textReader.Name == "configitem") && (textReader.NodeType == XmlNodeType.Element))
                                    {
                                        string configItemName = textReader.GetAttribute("name");

                                        if (configItemName == "local port")
                                        {
                                            // This loop reads up to the first text node of the
                                            // item's value. Whitespace between tags arrives as a
                                            // different node type and is passed over. An end tag
                                            // reached before any text means the value is empty,
                                            // and the entry is left unchanged.
                                            while (textReader.Read())
                                            {
                                                if (textReader.NodeType == XmlNodeType.Text)
                                                {
                                                    // The bounds check uses the 1-based instance: with
                                                    // PortNumbers.Length = 4, instance 4 writes index 3,
                                                    // and instance 5 is ignored.
                                                    if (devPort.PortNumbers.Length < iLine)
                                                    {
                                                        break;
                                                    }

                                                    // Port numbers are trimmed before they are stored.
                                                    // Port names further down are stored as read.
                                                    devPort.PortNumbers[iLine - 1] = textReader.Value.Trim();

                                                    break;
                                                }
                                                else if (textReader.NodeType == XmlNodeType.EndElement)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if ((textReader.Name == "configgroup") && (textReader.NodeType == XmlNodeType.EndElement))
                                    {
                                        // Reaching the group's end tag stops the scan, so a
                                        // configitem in a later group is not taken as part of this
                                        // one.
                                        break;
                                    }
                                }
                            }
                            else if (name == "device")
                            {
                                while (textReader.Read())
                                {
                                    if ((textReader.Name == "configitem") && (textReader.NodeType == XmlNodeType.Element))
                                    {
                                        string configItemName = textReader.GetAttribute("name");

                                        if (configItemName == "long name")
                                        {
                                            while (textReader.Read())
                                            {
                                                if (textReader.NodeType == XmlNodeType.Text)
                                                {
                                                    // The device name is stored untrimmed. If the file
                                                    // holds more than one "device" group, the last long
                                                    // name read wins.
                                                    devPort.DeviceName = textReader.Value;
                                                    break;
                                                }
                                                else if (textReader.NodeType == XmlNodeType.EndElement)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if ((textReader.Name == "configgroup") && (textReader.NodeType == XmlNodeType.EndElement))
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (name == "line")
                            {
                                // iLine stays -1 only when the instance attribute cannot be
                                // converted. Such a group's name is then dropped instead of
                                // aborting the parse.
                                int iLine = -1;

                                try
                                {
                                    iLine = Convert.ToInt32(textReader.GetAttribute("instance"));
                                }
                                catch
                                {
                                    //don't bother
                                }


                                while (textReader.Read())
                                {
                                    if ((textReader.Name == "configitem") && (textReader.NodeType == XmlNodeType.Element))
                                    {
                                        string configItemName = textReader.GetAttribute("name");

                                        if (configItemName == "name")
                                        {
                                            while (textReader.Read())
                                            {
                                                if (textReader.NodeType == XmlNodeType.Text)
                                                {
                                                    // A name is stored only when its instance fits the
                                                    // array. For example, with PortNames.Length = 2,
                                                    // instance 2 writes index 1 and instance 3 is
                                                    // skipped.
                                                    if (iLine == -1 || devPort.PortNames.Length < iLine)
                                                    {
                                                        break;
                                                    }

                                                    devPort.PortNames[iLine - 1] = textReader.Value;

                                                    break;
                                                }
                                                else if (textReader.NodeType == XmlNodeType.EndElement)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                    else if ((textReader.Name == "configgroup") && (textReader.NodeType == XmlNodeType.EndElement))
                                    {
                                        break;
                                    }
                                }


                            }
                        }
                    } // while
                }
                catch (Exception exc)
                {
                    throw exc;
                }
                finally
                {
                    // The reader is closed after the parse, whether it succeeded or failed.
                    textReader.Close();
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }

        }

        /// <summary>
        /// Logs in using the same default-then-prompt loop as the upload path, downloads the config
        /// file into a new stream and returns it positioned at the start.
        /// </summary>
        static private System.IO.MemoryStream GetXMLMemoryStream(Device device, Options options)
        {
            System.IO.MemoryStream ms = null;
            FTPConnection ftp = null;

            string buf;

            try
            {
                ftp = new FTPConnection(device);

                if (ftp == null)
                {
                    throw new Exception("No FTP Object");
                }

                // The timeouts are derived from Options exactly as in SetXMLMemoryStream.
                ftp.WaitTime = options.FtpReadTimeout * 5;
                ftp.ReadTimeout = options.FtpReadTimeout * 1000;
                ftp.WriteTimeout = options.FtpWriteTimeout * 1000;

                bool Force200 = false;

                device.UserName = "admin";
                device.Password = "PASS";

                try
                {
                    while (true)
                    {
                        try
                        {
                            ftp.Open(device.IPAddrString, device.UserName, device.Password);
                            break;
                        }
                        catch (Exception exc)
                        {
                            exc = null;
                            if (promptPasswordEvent != null)
                            {
                                if (promptPasswordEvent(device) == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    throw new Exception("User cancelled operation.");
                                }
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    ftp.Force200 = Force200;

                    // The initial capacity is 40 KiB; the stream grows beyond it if the file is
                    // larger.
                    ms = new System.IO.MemoryStream(40 * 1024);

                    // The request name is the config file name followed by ":tunnel
                    // accept,device,line", which are the three group names the parser handles.
                    buf = device.FirmwareType.EvConfigFile + ":tunnel accept,device,line";

                    try
                    {
                        ftp.GetStream(buf, ms, FTPFileTransferType.ASCII);
                    }
                    catch (Exception exc)
                    {
                        // If the qualified request fails with a message containing "501 file open
                        // fails", the plain file name is fetched into the same stream instead. Any
                        // other error propagates.
                        if (exc.Message.Contains("501 file open fails"))
                        {
                            ftp.GetStream(device.FirmwareType.EvConfigFile, ms, FTPFileTransferType.ASCII);
                        }
                        else
                        {
                            throw exc;
                        }
                    }

                    // The stream is rewound so the XML reader starts at the first byte. The
                    // caller's length check still sees the total number of bytes downloaded.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);

                }
                catch (Exception exc)
                {
                    throw exc;
                }
                finally
                {
                    // The null check covers the case where the FTPConnection constructor itself
                    // threw, leaving ftp unassigned.
                    if ((ftp != null) && (ftp.IsOpen))
                    {
                        ftp.CloseNoWait();
                    }
                }
            }

            catch (Exception exc)
            {
                throw exc;
            }

            return ms;

        }


    }
}
