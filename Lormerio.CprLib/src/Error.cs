/*
 * Reports messages to the user at a chosen severity and turns CPR interface status codes into
 * readable text. Every public Message overload forwards to InternalMessage. InternalMessage maps
 * the ErrorLevel to a message-box icon and sends the plain text to an optional status-text
 * handler. It then appends exception details if given and passes the longer text to an optional
 * tool-tip handler and, when requested, to a modal message box. Overloads without a level use
 * Severe, and the short ones pass no handlers and always show the box.
 */
using System;
using System.Windows.Forms;

namespace Lormerio.CprLib
{
	public class Error
	{
		/// <summary>
		/// Private constructor: the class is used only through its static members.
		/// </summary>
		private Error() {}

 		public static void Message(string text)
		{
			InternalMessage(ErrorLevel.Severe, text, null, null, true, null);
		}

		public static void Message(string text, System.Exception ex)
		{
			InternalMessage(ErrorLevel.Severe, text, null, null, true, ex);
		}

		public static void Message(ErrorLevel level, string text)
		{
			InternalMessage(level, text, null, null, true, null);
		}

		public static void Message(ErrorLevel level, string text, StatusTextHandler statusTextEvent, ToolTipTextHandler toolTipTextEvent, bool useMessageBox)
		{
			InternalMessage(level, text, statusTextEvent, toolTipTextEvent, useMessageBox, null);
		}

		public static void Message(ErrorLevel level, string text, StatusTextHandler statusTextEvent, ToolTipTextHandler toolTipTextEvent, bool useMessageBox, System.Exception ex)
		{
			InternalMessage(level, text, statusTextEvent, toolTipTextEvent, useMessageBox, ex);
		}
		
		/// <summary>
		/// The status handler is called before the exception text is appended, so it receives only
		/// the caller's message, while the tool tip and message box get the message, a newline and
		/// ex.ToString().
		/// </summary>
		private static void InternalMessage(ErrorLevel level, string text, StatusTextHandler statusTextEvent, ToolTipTextHandler toolTipTextEvent, bool useMessageBox, System.Exception ex)
		{		
			MessageBoxIcon style;
			switch (level)
			{
				case ErrorLevel.Info:
					style = MessageBoxIcon.None;
					break;
				case ErrorLevel.Warning:
					style = MessageBoxIcon.Warning;
					break;
				case ErrorLevel.Severe:
					style = MessageBoxIcon.Error;
					break;
				case ErrorLevel.Fatal:
					style = MessageBoxIcon.Stop;
					break;
				// Levels outside the four handled cases fall back to the warning icon.
				default:
					style = MessageBoxIcon.Warning;
					break;
			}

			if (statusTextEvent != null)
			{
				statusTextEvent(text);
			}

			if (ex != null)
			{
				text += "\n" + ex.ToString();
			}

			if (toolTipTextEvent != null)
			{
				toolTipTextEvent(text);
			}

			if (useMessageBox)
			{
				// The caption is empty; the icon alone conveys the level.
				MessageBox.Show(text, "", MessageBoxButtons.OK, style);	
            }
		}

		/// <summary>
		/// Negative status values are CPR interface codes matched against CprIf's constants; zero
		/// and positive values are treated as Windows system error codes and described through
		/// ClsGlobal.g_cprIf.FormatMessage. Every result starts with the "[CPR]" tag.
		/// </summary>
		public static string GetExceptionString(int status)
		{
			string text = "[CPR]";
			
			if (status < 0)
			{
				switch(status)
				{
					case CprIf.CPRCUSTOM_STATUS_INVALID_ARG:
						text += " An invalid argument was passed to the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_EXCEPTION:
						text += " An unknown exception occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_INSUFFICIENT_RESOURCES:
						text += " An 'Insufficient Resources' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_ADAPTERS:
						text += " A 'No Adapters Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_DEVICES:
						text += " A 'No Devices Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_DRIVER:
						text += " A 'No Driver Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_NOT_FOUND:
						text += " A 'Port Not Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_KEY_NOT_FOUND:
						text += " A 'Port Key Not Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_DEVICE_PARAMS:
						text += " A 'No Device Parameters Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_NAME_NOT_FOUND:
						text += " A 'Port Name Not Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_EXT_PORT_INFO_NOT_FOUND:
						text += " An 'External Port Info Not Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_REGISTRY_SAVE:
						text += " A 'Registry Save' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_OPEN_DRIVER:
						text += " A 'Driver Open Failed' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_COMM_DRIVER:
						text += " A 'Driver Comm Failed' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_CLOSE_DRIVER:
						text += " A 'Driver Close Failed' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_EVENT_LOG:
						text += " A 'No Event Log' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_BUFFER_TO_SMALL:
						text += " A 'Buffer Too Small' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_NO_DEVICE:
						text += " A 'Device Not Found' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_CONFIG_FILE_OPEN:
						text += " A 'ComPort Config File Open Error' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_CONFIG_FILE_INVALID:
						text += " A 'Invalid ComPort Config File' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_CONFIG_FILE_WRITE:
						text += " A 'ComPort Config File Write' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_CONFIG_FILE_READ:
						text += " A 'ComPort Config File Read' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_CONFIG_FILE_PARSE:
						text += " A 'ComPort Config File Parse' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_INVALID_RANGE:
						text += " A 'Invalid Range' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_PORT_ALREADY_EXISTS:
						text += " A 'Port Already Exists' error occurred in the interface DLL.";
						break;
					case CprIf.CPRCUSTOM_STATUS_INVALID_PORT_NUMBER:
						text += " A 'Invalid Port Number' error occurred in the interface DLL.";
						break;

					default:
						// x2 sets a minimum of two hex digits, and a negative int prints in two's
						// complement, so a status of -1 appears as 0xffffffff.
						text += string.Format(" An Unknown Error occurred: 0x{0:x2}.", status);
						break;
				}
			}
			else
			{
				// Reached for status zero as well; for example status 5 prints as "Error 0x05"
				// followed by the formatted system text.
				text += string.Format(" A Windows System error has occurred.\n Error 0x{0:x2}: {1}", status, ClsGlobal.g_cprIf.FormatMessage(status));
			}
			return text;
		}
	}
}
