# Stand-in for the deploy host's reboot script: it reboots nothing, it only says what it would do.
echo "paso-reboot: reboot de la maquina"
