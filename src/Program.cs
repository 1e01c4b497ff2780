/*
 * Prints the load address of a module in the process whose ID is the first argument, as a signed
 * 32-bit decimal. The optional second argument picks the module by name. Failures print E and exit
 * with code 1.
 */
using System;

namespace ModuleAddrX86Delegate
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 0)
            {
                int pid = -1;
                if (Int32.TryParse(args[0], out pid))
                {
                    try
                    {
                        var proc = System.Diagnostics.Process.GetProcessById(pid);

                        if (args.Length > 1)
                        {
                            string strMod = args[1];
                            // Stays 0 if no module matches, so a missing module prints 0 and exits
                            // with code 0.
                            int res = 0;
                            foreach (System.Diagnostics.ProcessModule module in proc.Modules)
                            {
                                // Exact, case-sensitive match; the first matching module is used.
                                if (module.ModuleName == strMod)
                                {
                                    // Throws OverflowException when the address exceeds 32 bits,
                                    // which the catch turns into E.
                                    res = module.BaseAddress.ToInt32();
                                    break;
                                }
                            }
                            Console.WriteLine(res);
                            Environment.Exit(0);
                        }
                        else
                        {
                            // With no module name, the process's main module is used.
                            Console.WriteLine(proc.MainModule.BaseAddress.ToInt32());
                            Environment.Exit(0);
                        }
                    }
                    catch
                    {
                        // Reached for an unknown PID, denied access or the overflow above.
                        Console.WriteLine("E");
                        Environment.Exit(1);
                    }
                }
                else
                {
                    Console.WriteLine("E");
                    Environment.Exit(1);
                    
                }
            }
            else
            {
                Console.WriteLine("E");
                Environment.Exit(1);
            }
           
        }
    }
}
