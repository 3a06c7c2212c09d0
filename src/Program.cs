/*
 * Reads a machine ID from a JSON parameters file in the user's personal folder, asks a control
 * server whether a reset step is pending for it, acknowledges the order, then runs a local script
 * for that step. The script runs only if the acknowledgement starts with "OK" and the step code
 * passes EsPasoValido.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace P_1002_REQUESTRESET {
  class MainClass {
    /// <summary>
    /// JSON file deserialized into clsComputadora at startup.
    /// </summary>
    public static string ArchivoParamGenerales = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "param_generales_computadora1.txt");

    public MainClass() {
    }

    public static void Main (string[] args) {
      string strParam = System.IO.File.ReadAllText(ArchivoParamGenerales);
      clsComputadora oComp = JsonConvert.DeserializeObject<clsComputadora>(strParam);

      // A null IDComputadora is sent as an empty query value.
      string apiUrl = "http://control-server.example/comandosServer/get_PasoReset?IDComputadora=" + Uri.EscapeDataString(oComp.IDComputadora ?? "");
      string resultXML = "-1";
      using (WebClient client = new WebClient())
      {
        resultXML = client.DownloadString(apiUrl).Trim();
      }

      // "-1" is the server's answer for no pending step; any other reply, less surrounding white
      // space, is treated as a step code.
      if (resultXML == "-1")
      {
        Console.WriteLine("NO hay necesidad de dar reset a ningun paso en la maquina {0}", oComp.IDComputadora);
        return;
      }

      // Avisamos que hemos tomado la orden
      string apiResponsePut = "-1";
      apiUrl = "http://control-server.example/comandosServer/put_PasoReset?IDComputadora=" + Uri.EscapeDataString(oComp.IDComputadora ?? "");
      using (WebClient client = new WebClient())
      {
        apiResponsePut = client.DownloadString(apiUrl);
      }

      // The step code is checked because it is appended to the script's command-line arguments.
      if ( apiResponsePut.StartsWith("OK") && EsPasoValido(resultXML) )
      {
        Console.WriteLine("Debemos para el paso " + resultXML);

        ProcessStartInfo startInfo = new ProcessStartInfo();
        startInfo.FileName = "python";
        string argumentos = "/home/operador/server-deploy/scripts/paso-reset-any.py " + resultXML;
        // Step "666" runs the reboot shell script, with no arguments, instead of the Python reset
        // script.
        if (resultXML == "666")
        {
          startInfo.FileName = "sh";
          argumentos = "/home/operador/server-deploy/scripts/paso-reboot.sh";
        }
        Console.WriteLine("Ejecutaremos {0}", argumentos);
        startInfo.Arguments = argumentos;
        startInfo.WindowStyle = ProcessWindowStyle.Normal;
        startInfo.UseShellExecute = true;
        Process process = Process.Start(startInfo);
        // Blocks until the script ends, so the closing message prints afterwards.
        process.WaitForExit();
      }

      Console.WriteLine("Cerramos mono...");
    }

    /// <summary>
    /// Accepts only non-empty strings of letters, digits, '-' and '_'. For example, "12" passes and
    /// "1 2" fails.
    /// </summary>
    private static bool EsPasoValido(string paso) {
      if (string.IsNullOrEmpty(paso)) return false;
      foreach (char c in paso)
      {
        if (!char.IsLetterOrDigit(c) && c != '-' && c != '_') return false;
      }
      return true;
    }
  }

  public class clsComputadora
  {
    public clsComputadora()
    {
    }

    public string IDComputadora { get; set; }
  }
}
