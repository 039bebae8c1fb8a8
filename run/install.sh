#!/usr/bin/env bash
# Installs the desktop suite from the build output, as its installer would, into <base> (default $HOME/ZENNODOR):
#   <base>/iFDConvert/  galsaLio.exe (GalsaLio.NET), measures.mdb, ConvRes.dll, PocketUpdater.exe, OpenNETCF.Desktop.Communication.dll
#   <base>/Languages/   language.xml, lngEnglish.dll, lngGerman.dll
#   <base>/zennoDor/    zennoDor.exe (the Bundle)
# and writes HKLM\SOFTWARE\IFDAPPS\GalsaLio and \ZENNODORBundle (Path) into Mono's registry.
# The Pocket PC is this machine: the device database /Program Files/ZENNODOR/GalsaLio/measures.sdf and
# the SQL Server CE stand-in PocketUpdater needs are installed there. Databases already there are kept.
set -e
src=$(cd "$(dirname "$0")/.." && pwd)
base=$(mkdir -p "${1:-$HOME/ZENNODOR}" && cd "${1:-$HOME/ZENNODOR}" && pwd)
out=bin/Debug/net48
mkdir -p "$base/iFDConvert" "$base/Languages" "$base/zennoDor" "/Program Files/ZENNODOR/GalsaLio"
cp "$src/galsaLio/src/GalsaLio.NET/$out/"{galsaLio.exe,OpenNETCF.Desktop.Communication.dll} \
	"$src/galsaLio/src/ConvRes/$out/ConvRes.dll" "$src/PocketUpdater/src/PocketUpdater/$out/PocketUpdater.exe" "$base/iFDConvert/"
cp "$src/galsaLio/src/Languages/"lng*/$out/lng*.dll "$base/Languages/"
[ -f "$base/Languages/language.xml" ] || cp "$src/galsaLio/src/Languages/language.xml" "$base/Languages/"
cp "$src/galsaLio/src/zennoDor.Container/$out/zennoDor.exe" "$base/zennoDor/"
[ -f "$base/iFDConvert/measures.mdb" ] || cat "$src/data/measures.sql" "$src/data/desktop.sql" | sqlite3 "$base/iFDConvert/measures.mdb"
cp "$src/PocketUpdater/src/PocketUpdater/$out/System.Data.SqlServerCe.dll" "/Program Files/ZENNODOR/"
[ -f "/Program Files/ZENNODOR/GalsaLio/measures.sdf" ] || sqlite3 "/Program Files/ZENNODOR/GalsaLio/measures.sdf" < "$src/data/measures.sql"
csharp -e "var apps = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\IFDAPPS\");
apps.CreateSubKey(\"GalsaLio\").SetValue(\"Path\", @\"$base\\iFDConvert\\galsaLio.exe\");
apps.CreateSubKey(\"ZENNODORBundle\").SetValue(\"Path\", @\"$base\\zennoDor\\zennoDor.exe\");" > /dev/null
