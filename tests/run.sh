#!/bin/bash
# Builds ComicBrowser, its stand-ins and the tests, runs the tests and prints "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q
runner=$(ls ~/.nuget/packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe)
set +e
mono "$runner" bin/tests/Tests.dll --inprocess --noheader --work=bin/tests "$@"
code=$?
python3 - bin/tests/TestResult.xml <<'PY'
import sys, xml.etree.ElementTree as ET
run = ET.parse(sys.argv[1]).getroot()
print(f"{run.get('passed')} passed, {run.get('failed')} failed")
PY
exit $code
