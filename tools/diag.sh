#!/usr/bin/env bash
# Every compiler error of ALL src/ files, method bodies too, against the built stubs: path(line): CSxxxx: message
# (dotnet build stops at declaration errors; tools/excluded.py finds the rest pass by pass).
cd "$(dirname "$0")/.." || exit 2
dotnet build stubs/Sdks/Sdks.csproj -nologo -v q >/dev/null && dotnet build stubs/Zenject/Zenject.csproj -nologo -v q >/dev/null &&
  dotnet build stubs/DOTween/DOTween.csproj -nologo -v q >/dev/null && dotnet build tools/diag -nologo -v q >/dev/null || exit 1
nuget=${NUGET_PACKAGES:-$HOME/.nuget/packages}
exec dotnet tools/diag/bin/Debug/net10.0/Diag.dll src $nuget/netstandard.library/2.0.3/build/netstandard2.0/ref/*.dll \
  $nuget/newtonsoft.json/13.0.3/lib/netstandard2.0/Newtonsoft.Json.dll $nuget/jetbrains.annotations/2026.2.0/lib/netstandard2.0/JetBrains.Annotations.dll \
  stubs/UnityEngine/bin/Debug/netstandard2.0/UnityEngine.dll stubs/Zenject/bin/Debug/netstandard2.0/Zenject.dll \
  stubs/DOTween/bin/Debug/netstandard2.0/DOTween.dll stubs/Sdks/bin/Debug/netstandard2.0/Sdks.dll
