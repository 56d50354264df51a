#!/bin/sh
# Stand-in for the update's own checker.bat: it only says that it ran.
echo "checker.bat stand-in ran in $(dirname "$0")"
