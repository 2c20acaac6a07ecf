/*
 * Plain holder for one serial port's id, names, SerialPort object and line settings.
 */
using System.IO.Ports;
using UnityEngine;

public class SSerial
{
	public int nId;

	public bool bClosing;

	public int nCheckPort;

	public string strPortName;

	public string strRePortName;

	public SerialPort serialPort;

	public int baudRate;

	public Parity parity;

	public int dataBits;

	public StopBits stopBits;
}
