using System.Reflection;

// Allmän information om en assembly kontrolleras via följande
// uppsättning attribut. Ändra dessa attributvärden för att ändra informationen
// som är associerad med en assembly.
[assembly: AssemblyCompany("Example Software Company")]
[assembly: AssemblyProduct("Draravo")]
[assembly: AssemblyCopyright("Copyright © Example Software Company 2013")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

//Draravo interface version
[assembly: AssemblyVersion("7.6.0.*")]
        
//Draravo/Enigma version corresponding with the interface without ".*"
[assembly:AssemblyInformationalVersion("")]
