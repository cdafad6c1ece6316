using System;
using AppMgrCppSharp;

// Prints the Galaxy directory, then sets a global parameter given on the command line and reads it back.
if (args.Length != 2)
{
    Console.WriteLine("usage: Example <parameter name> <value>");
    return 1;
}

Console.WriteLine("Galaxy directory: " + new CVPI_PlatformBaseCppSharp().getGalaxyDirectory());

var globalParam = new CVGlobalParamCppSharp();
int code = globalParam.set(args[0], args[1]);
string value = null;
if (code == 0)
    code = globalParam.get(args[0], ref value);
Console.WriteLine(code == 0 ? $"{args[0]} = {value}" : $"{args[0]}: error {code}");
int number = 0;
if (code == 0 && globalParam.get(args[0], ref number) == 0)
    Console.WriteLine($"{args[0]} as a number (decimal, or hex after 0x) = {number}");
return code;
